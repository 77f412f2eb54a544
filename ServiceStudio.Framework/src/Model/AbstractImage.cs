/*
 * Holds the abstract model object for an image stored in an eSpace: its name, description, pixel
 * size, runtime path, original file name and format, binary content and model folder. Each
 * property change goes through a private Set method that takes the write lock, records an undo
 * change and raises a property update, and RefreshState then reacts by refreshing widget previews,
 * stylesheets and CSS caches. The runtime path is a lazily recomputed cache value, invalidated by
 * name changes and refreshed on read. The same fields are written and read by the binary undo
 * serializer, the XML saver and loader, and merge. A static, lock-guarded cache maps binary
 * content to decoded format and size metadata.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using ServiceStudio.Common.WeakReferences;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.WeakReferences;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using BridaNia.RuntimeCommon;
using BridaNia.FrameworkExtensions;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Undo.Operations;
using ServiceStudio.Framework.Model;
using ServiceStudio.LightweightExpressions;
using BridaNia.Model.UI;
using BridaNia.ObjectKeys;
using BridaNia.MetaModel;
using BridaNia.MetaModel.Enumerations;
using IWidget = ServiceStudio.Model.Interfaces.IWidget;

namespace ServiceStudio.Model {

	public abstract partial class AbstractImage : AbstractObject, ServiceStudio.PluginAPI.Model.IImage, IReferedInScope, IPasteTarget, IImportTarget, IDropTarget, IDraggableObject, IObjectWithURL, IObjectReferredInLightweightExpressions, IObjectWithDescription, IObjectWithWritableName, IObjectWithModelFolder, IImageSignature, ServiceStudio.Model.Interfaces.IReferer {
		/// <summary>
		/// Backing holder for the binary content; it is created on the first assignment through
		/// _binary and disposed in OnAfterDelete.
		/// </summary>
		private ByteArrayValueHolder __binary;
		/// <summary>
		/// Set by OnAfterInit, OnAfterLoad and undo deserialization; until then RefreshStyleSheets
		/// and ValidateRuntimePathChange do nothing, so setting properties in the constructors does
		/// not touch stylesheets or themes.
		/// </summary>
		private bool isInitialized;
		private string _name;
		private string _description;
		private int _width;
		private int _height;
		private string _runtimePath;
		private string _originalFilename;
		private string _originalFormat;
		private AbstractModelFolder _folder;
		/// <summary>
		/// Cache flag for _runtimePath; when false, the next RuntimePath read recomputes the path
		/// through RefreshCacheProperties.
		/// </summary>
		private bool _runtimePathValueIsValid;
		/// <summary>
		/// Per-instance cache of Properties, built on first read and then reused.
		/// </summary>
		private IEnumerable<PropertyDescriptor> properties;
		/// <summary>
		/// These three lists are static, so they are built once and shared by every instance of
		/// every subclass of this type.
		/// </summary>
		private static List<IPropertyDescriptor> specificProperties;
		private static List<IPropertyDescriptor> inheritedProperties;
		private static List<IPropertyDescriptor> propertyCollection;

		#region IImageSignature

		/// <summary>
		/// Unknown or null format names map to ImageFormat.None; lookup uses lowercase enum names,
		/// so a stored name is lowercased before matching.
		/// </summary>
		ImageFormat IImageSignature.OriginalFormat => OriginalFormat != null && ImageFormatNameToImageFormat.Value.TryGetValue(OriginalFormat.ToLower(), out var imageFormat) ? imageFormat : ImageFormat.None;
		/// <summary>
		/// The signature members that throw NotSupportedException have no backing data in this
		/// type; callers of IImageSignature must not read them.
		/// </summary>
		string IImageSignature.CreatedBy => throw new NotSupportedException();
		string IImageSignature.Description => Description;
		global::BridaNia.Model.IFolderSignature IImageSignature.Folder => Folder;
		int IImageSignature.Height => Height;
		byte[] IImageSignature.ImageContent => Binary;
		string IImageSignature.LastMergedBy => throw new NotSupportedException();
		DateTime IImageSignature.LastMergedDate => throw new NotSupportedException();
		string IImageSignature.LastModifiedBy => throw new NotSupportedException();
		DateTime IImageSignature.LastModifiedDate => throw new NotSupportedException();

		/// <summary>
		/// Writing the name through the signature goes through SetName with PropertyChanged, so the
		/// value is normalized and resolved against name clashes.
		/// </summary>
		string IImageSignature.Name {
			get => Name;
			set => SetName(value);
		}

		string IImageSignature.OriginalFilename => OriginalFilename;
		string IImageSignature.RuntimePath => RuntimePath;
		int IImageSignature.Width => Width;
		IEnumerable<ILocalizedImageSignature> IImageSignature.LocalizedImages => throw new NotSupportedException();

		#endregion

		#region IReferedInScope

		/// <summary>
		/// Runs on every eSpace unload through the handler registered in the static constructor; it
		/// prunes the shared metadata cache with ClearDeadReferences under the same lock
		/// GetImageMetadata uses.
		/// </summary>
		private static void ClearESpaceDependentImagesCaches(ESpace eSpace) {
			lock (BinaryToImageMetadataCache) {
				BinaryToImageMetadataCache.ClearDeadReferences();
			}
		}

		/// <summary>
		/// Delegates to the owner eSpace, which holds the top-level scope caches of objects that
		/// may refer to this image.
		/// </summary>
		void IReferedInScope.InvalidateTopLevelScopeEntriesCachesOfPossibleReferers() {
			OwnerESpace.InvalidateTopLevelScopeEntriesCaches();
		}

		#endregion

		#region RefreshState

		/// <summary>
		/// Runs the base refresh first, then propagates changes of size, content, format or name to
		/// widgets, stylesheets and caches.
		/// </summary>
		internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter) {
			base.RefreshState(reason, wasSet, additionalDataGetter);

			// Preview updates are skipped while the eSpace loads or when it is not registered,
			// since widgets are not being shown then.
			if (!OwnerESpace.IsLoading && !ESpaceInstances.IsUnregisteredESpace(OwnerESpace)) {
				// if the size changed then we must the update the preview
				if (wasSet(WidthPropertyMetadata) || wasSet(HeightPropertyMetadata) || wasSet(BinaryPropertyMetadata)) {
					// Targets both image widgets that refer to this image directly and widgets
					// that own a custom property referring to it; each has its preview generation
					// increased.
					this.ReferersOfType<IImageWidget>().Cast<IWidget>()
						.Concat(this.ReferersOfType<ICustomProperty>().Select((p) => p.GetParent()).OfType<IWidget>())
						.Apply((IWidget w) => w.IncreasePreviewGeneration(ContentObjectChangeType.Self));
				}
			}

			// A new binary or format can change how stylesheets render the image, so they are
			// refreshed and any CSS expression that uses this image is rebound.
			if (wasSet(BinaryPropertyMetadata) || wasSet(OriginalFormatPropertyMetadata)) {
				RefreshStyleSheets();
				//refresh all stylesheets that used this image
				OwnerESpace.GetAllChildrenOfType<WebStyleSheet>().Apply(stylesheet => {
					LightweightExpressions.AbstractLightweightExpression expression = stylesheet.GetCssExpressionInUse();
					if (expression != null && expression.ReferedObjects.Contains(this)) {
						// Replacing the image with itself sends the expression through its
						// reference-replacement path again without changing what it points to.
						expression.ReplaceReferences(this, this);
					}
				});
			}

			// The runtime path is derived, so a name change only marks it invalid; it is
			// recomputed on the next RuntimePath read.
			if (wasSet(NamePropertyMetadataDefault)) {
				InvalidateRuntimePath();
			}

			if (reason.IsOneOf(RefreshReason.ImportedObject, RefreshReason.MergedObject)) {
				OwnerESpace.InvalidateCssObjectsDictionaryCache();
			}
		}

		#endregion

		#region StyleSheet

		/// <summary>
		/// Refreshes stylesheets while the image is still in the model, so GetUsedObjects can still
		/// find the stylesheets that use it.
		/// </summary>
		protected override void OnStartingToDelete() {
			base.OnStartingToDelete();
			RefreshStyleSheets();
		}

		/// <summary>
		/// Same guard as the preview update in RefreshState, plus isInitialized, so constructors
		/// and loading never trigger a stylesheet refresh.
		/// </summary>
		protected void RefreshStyleSheets() {
			if (isInitialized && !OwnerESpace.IsLoading && !ESpaceInstances.IsUnregisteredESpace(OwnerESpace)) {
				InnerRefreshStyleSheets();
			}
		}

		/// <summary>
		/// The CSS objects cache is invalidated before scanning, then each stylesheet whose used
		/// objects include this image is forced to refresh its view. Subclasses may override this
		/// to refresh more.
		/// </summary>
		protected virtual void InnerRefreshStyleSheets() {
			OwnerESpace.InvalidateCssObjectsDictionaryCache();
			OwnerESpace.GetAllChildrenOfType<WebStyleSheet>().Where(styleSheet => styleSheet.GetUsedObjects().Contains(this)).Apply(styleSheet => styleSheet.ForceViewRefresh());
		}

		internal ByteArrayValueHolder BinaryValueHolder => __binary;

		#endregion

		#region Exclude strategy

		/// <summary>
		/// With a null context the image stays in scope; otherwise it is excluded unless the
		/// context is inside a screen or client-side context.
		/// </summary>
		public override bool ExcludeFromScope(AbstractObject context, PropertyDescriptor prop) {
			return context != null && !context.IsInsideScreenOrClientSideContext();
		}

		#endregion

		#region Runtime Path

		/// <summary>
		/// Source of the cached runtime path; RefreshCacheProperties calls it when the cache flag
		/// is false.
		/// </summary>
		private string CalculateRuntimePath() {
			return ModelExtensions.GetReferenceableUrl(this);
		}

		#endregion

		public abstract string NameForExpression { get; }

		#region IObjectWithURL

		/// <summary>
		/// Resource URLs use the same name as expressions, which each subclass supplies.
		/// </summary>
		public string NameForResourceURL => NameForExpression;

		#endregion

		#region Simple API

		/// <summary>
		/// Builds the extension from OriginalFormat as stored; with a null format the result is
		/// just ".".
		/// </summary>
		public string Extension {
			get { return "." + OriginalFormat; }
		}

		/// <summary>
		/// Returns format and size for raw image bytes. Empty input returns Unknown at once and is
		/// never cached. On a cache miss it decodes with SkiaSharp; if that throws, it parses the
		/// bytes as XML and accepts them only when the root element is svg. When the bytes are
		/// neither, it returns Unknown without caching. All cache access happens under a lock on
		/// the cache itself.
		/// </summary>
		[DebuggerNonUserCode]
		public static ImageMetadata GetImageMetadata(byte[] binary, string path, bool updateCache) {
			if (binary.IsEmpty()) { return new ImageMetadata() { Format = ImageFormats.Unknown }; }
			lock (BinaryToImageMetadataCache) {
				if (!BinaryToImageMetadataCache.TryGetValue(binary, out var imageMetadata)) {
					imageMetadata = new ImageMetadata() { Format = ImageFormats.Unknown };
					try {
						using (var memoryStream = new MemoryStream(binary)) {
							// The metadata is replaced only when decoding succeeds, so on an
							// exception it still holds the Unknown value created above.
							imageMetadata = new ModelExtensions.SkiaSharpGraphicsApi().GetImageFormatAndMeasures(memoryStream);
						}
					} catch {
						try {
							using (var memoryStream = new MemoryStream(binary))
							using (StreamReader sr = new StreamReader(memoryStream)) {
								var doc = XDocument.Load(sr);
								if (doc.Root.Name.LocalName == "svg") {
									imageMetadata.Format = ImageFormats.Svg;
									// SVG width and height come from the root attributes through
									// GetSize; a missing or empty attribute gives 0.
									imageMetadata.Width = GetSize(doc.Root.GetAttribute("width"));
									imageMetadata.Height = GetSize(doc.Root.GetAttribute("height"));
								} else {
									//it would mean that is not a a image
									return imageMetadata;
								}
							}
						} catch {
							//it would mean that is not a a image
							return imageMetadata;
						}
					}
					// The extension is the text after the last dot. A path with no dot gives index
					// -1 + 1 = 0, so the whole path is treated as the extension.
					string originalExtension = null;
					if (path != null) {
						originalExtension = path.Substring(path.LastIndexOf('.') + 1);
					}
					string nameExtension = imageMetadata.Format.ToString().ToLower();
					// The file's own extension is kept only when it matches the detected format
					// name ignoring case. For example, "icon.SVG" detected as Svg gives "svg" ==
					// "svg", so FormatExtension stays "SVG". Any mismatch or a null path uses the
					// lowercase format name instead.
					if (originalExtension == null || originalExtension.ToLower() != nameExtension) {
						imageMetadata.FormatExtension = nameExtension;
					} else {
						imageMetadata.FormatExtension = originalExtension;
					}
					// Callers that pass false get fresh metadata without filling the shared cache.
					if (updateCache) {
						BinaryToImageMetadataCache.Add(binary, imageMetadata);
					}
				}
				return imageMetadata;
			}
		}

		#endregion

		#region AbstractObjectKind

		/// <summary>
		/// Each subclass supplies only its image kind, and the sealed override below exposes that
		/// kind as the general object kind.
		/// </summary>
		public abstract AbstractImageKind AbstractImageKind { get; }

		public sealed override AbstractObjectKind AbstractObjectKind => AbstractImageKind;

		#endregion

		#region Private properties

		/// <summary>
		/// The getter returns null until something has been assigned. The setter creates the holder
		/// on first use and bypasses undo and notifications, so only SetBinary and the loaders
		/// should use it.
		/// </summary>
		private byte[] _binary {
			get => __binary?.GetValue();
			set {
				if (__binary == null) { __binary = new ByteArrayValueHolder(this); }
				__binary.SetValue(value);
			}
		}

		#endregion

		#region OnAfterDelete

		/// <summary>
		/// Releases the binary holder once the object is deleted; the null check covers images that
		/// never had content assigned.
		/// </summary>
		protected override void OnAfterDelete() {
			__binary?.Dispose();
		}

		#endregion

		#region Public API

		public override PropertyMetadata GetNamePropertyMetadata() {
			return NamePropertyMetadataDefault;
		}

		/// <summary>
		/// Cleans the name first. Clash resolution runs only for PropertyChanged, so merged names
		/// are taken as given. Nothing happens when the cleaned value equals the current name.
		/// Otherwise, under the write lock, it notifies listeners of the rename unless the eSpace
		/// suppresses that, records the undo change while the old value is still in the field,
		/// assigns it, and raises the update.
		/// </summary>
		private void SetName(string value, SetReason reason) {
			value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
			if (reason == SetReason.PropertyChanged) {
				value = NameClash(this, value);
			}
			if (_name != value) {
				EnterWriteLock();
				try {
					if (!OwnerESpace.SkipOnBeforeNameChange) {
						CallOnBeforeNameChange(Name, value, reason);
					}
					// The undo record is created before the assignment so it captures the value
					// being replaced; the same order holds in every Set method below.
					Operations.CreateChangeField(this, _nameGetter, _nameSetter, NamePropertyDescriptor.PropertyCSharpType);
					_name = value;
					OnPropertyUpdate(GetNamePropertyMetadata());
				} finally {
					ExitWriteLock();
				}
			}
		}

		/// <summary>
		/// Works like SetName, but normalizes new lines instead of removing them and does no clash
		/// resolution or rename notification.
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
		/// Integer fields are compared directly; an equal value records nothing and raises no
		/// update.
		/// </summary>
		private void SetWidth(int value, SetReason reason) {
			if (_width != value) {
				EnterWriteLock();
				try {
					Operations.CreateChangeField(this, _widthGetter, _widthSetter, WidthPropertyDescriptor.PropertyCSharpType);
					_width = value;
					OnPropertyUpdate(WidthPropertyMetadata);
				} finally {
					ExitWriteLock();
				}
			}
		}

		/// <summary>
		/// Name is read-only here; writes go through SetName so the cleaning and clash rules always
		/// apply.
		/// </summary>
		public sealed override string Name {
			get { return _name; }
		}

		public void SetName(string value) {
			SetName(value, SetReason.PropertyChanged);
		}

		public string Description {
			get { return _description; }
			set { SetDescription(value, SetReason.PropertyChanged); }
		}
		/// <summary>
		/// Width and Height have protected setters and null descriptor setters, so outside code
		/// cannot edit them through the property grid.
		/// </summary>
		public int Width {
			get { return _width; }
			protected set { SetWidth(value, SetReason.PropertyChanged); }
		}

		private void SetHeight(int value, SetReason reason) {
			if (_height != value) {
				EnterWriteLock();
				try {
					Operations.CreateChangeField(this, _heightGetter, _heightSetter, HeightPropertyDescriptor.PropertyCSharpType);
					_height = value;
					OnPropertyUpdate(HeightPropertyMetadata);
				} finally {
					ExitWriteLock();
				}
			}
		}

		public int Height {
			get { return _height; }
			protected set { SetHeight(value, SetReason.PropertyChanged); }
		}

		/// <summary>
		/// Only PropertyChanged runs ValidateRuntimePathChange, so both the recomputation from
		/// RefreshCacheProperties and direct edits update themes and stylesheets. Merge skips it.
		/// </summary>
		private void SetRuntimePath(string value, SetReason reason) {
			value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
			if (_runtimePath != value) {
				EnterWriteLock();
				try {
					if (reason == SetReason.PropertyChanged) {
						ValidateRuntimePathChange(ref value);
					}
					Operations.CreateChangeField(this, _runtimePathGetter, _runtimePathSetter, RuntimePathPropertyDescriptor.PropertyCSharpType);
					_runtimePath = value;
					OnPropertyUpdate(RuntimePathPropertyMetadata);
				} finally {
					ExitWriteLock();
				}
			}
		}

		/// <summary>
		/// Reading the path may recompute it first. The refresh runs only when the eSpace allows it
		/// and the lock on the Command type can be taken without waiting. If another thread holds
		/// that lock, the refresh is skipped and the cached value, possibly stale, is returned.
		/// </summary>
		public string RuntimePath {
			get {
				if (OwnerESpace.CanRefreshCachePropertiesNow) {
					// Avoiding deadlock
					if (Monitor.TryEnter(typeof(Command))) {
						try {
							RefreshCacheProperties();
						} finally {
							Monitor.Exit(typeof(Command));
						}
					}
				}

				return _runtimePath;
			}
			protected set { SetRuntimePath(value, SetReason.PropertyChanged); }
		}

		private void SetOriginalFilename(string value, SetReason reason) {
			value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
			if (_originalFilename != value) {
				EnterWriteLock();
				try {
					Operations.CreateChangeField(this, _originalFilenameGetter, _originalFilenameSetter, OriginalFilenamePropertyDescriptor.PropertyCSharpType);
					_originalFilename = value;
					OnPropertyUpdate(OriginalFilenamePropertyMetadata);
				} finally {
					ExitWriteLock();
				}
			}
		}

		public string OriginalFilename {
			get { return _originalFilename; }
			protected set { SetOriginalFilename(value, SetReason.PropertyChanged); }
		}

		/// <summary>
		/// Stored as given after cleaning; the IImageSignature view and Extension interpret it
		/// later.
		/// </summary>
		private void SetOriginalFormat(string value, SetReason reason) {
			value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
			if (_originalFormat != value) {
				EnterWriteLock();
				try {
					Operations.CreateChangeField(this, _originalFormatGetter, _originalFormatSetter, OriginalFormatPropertyDescriptor.PropertyCSharpType);
					_originalFormat = value;
					OnPropertyUpdate(OriginalFormatPropertyMetadata);
				} finally {
					ExitWriteLock();
				}
			}
		}

		public string OriginalFormat {
			get { return _originalFormat; }
			protected set { SetOriginalFormat(value, SetReason.PropertyChanged); }
		}

		/// <summary>
		/// The binary is compared by content, not by reference. Old null and new non-null is a
		/// change, old non-null and new null is a change, and two non-null arrays count as changed
		/// only if their bytes differ. A copy with the same bytes therefore records no undo and
		/// raises no update.
		/// </summary>
		private void SetBinary(byte[] value, SetReason reason) {
			if (_binary == null ? value != null : value == null || !_binary.AsSpan().SequenceEqual(value)) {
				EnterWriteLock();
				try {
					Operations.CreateChangeField(this, _binaryGetter, _binarySetter, BinaryPropertyDescriptor.PropertyCSharpType);
					_binary = value;
					OnPropertyUpdate(BinaryPropertyMetadata);
				} finally {
					ExitWriteLock();
				}
			}
		}

		public byte[] Binary {
			get { return _binary; }
			protected set { SetBinary(value, SetReason.PropertyChanged); }
		}

		/// <summary>
		/// Folders are compared by reference through object casts, so operator overloads are not
		/// used. Only PropertyChanged validates, and the validation may replace the value by ref.
		/// The new folder gains this image as a referer before the old one loses it.
		/// </summary>
		private void SetFolder(AbstractModelFolder value, SetReason reason) {
			if ((object)_folder != (object)value) {
				EnterWriteLock();
				try {
					if (reason == SetReason.PropertyChanged) {
						ValidateFolderChange(ref value);
					}
					var oldValue = _folder;
					Operations.CreateChangeField(this, _folderGetter, _folderSetter, FolderPropertyDescriptor.PropertyCSharpType);
					_folder = value;
					if (_folder != null) { _folder.AddReferer(this); }
					if (oldValue != null) { oldValue.RemoveReferer(this); }
					OnPropertyUpdate(FolderPropertyMetadata);
				} finally {
					ExitWriteLock();
				}
			}
		}

		public AbstractModelFolder Folder {
			get { return _folder; }
			set { SetFolder(value, SetReason.PropertyChanged); }
		}

		/// <summary>
		/// The result is built from the base properties plus this type's nine descriptors once per
		/// instance and then reused.
		/// </summary>
		public override IEnumerable<PropertyDescriptor> Properties {
			get {
				if (properties == null) {
					properties = base.Properties.Concat(new PropertyDescriptor[] {
						NamePropertyDescriptor,
						DescriptionPropertyDescriptor,
						WidthPropertyDescriptor,
						HeightPropertyDescriptor,
						RuntimePathPropertyDescriptor,
						OriginalFilenamePropertyDescriptor,
						OriginalFormatPropertyDescriptor,
						BinaryPropertyDescriptor,
						FolderPropertyDescriptor
					}).ToArray();
				}
				return properties;
			}
		}

		/// <summary>
		/// Checks each descriptor name with ordinal string equality, and falls back to the base for
		/// names this type does not declare.
		/// </summary>
		public override PropertyDescriptor GetPropertyByName(string name) {
			if (name == NamePropertyDescriptor.Name) { return NamePropertyDescriptor; }
			if (name == DescriptionPropertyDescriptor.Name) { return DescriptionPropertyDescriptor; }
			if (name == WidthPropertyDescriptor.Name) { return WidthPropertyDescriptor; }
			if (name == HeightPropertyDescriptor.Name) { return HeightPropertyDescriptor; }
			if (name == RuntimePathPropertyDescriptor.Name) { return RuntimePathPropertyDescriptor; }
			if (name == OriginalFilenamePropertyDescriptor.Name) { return OriginalFilenamePropertyDescriptor; }
			if (name == OriginalFormatPropertyDescriptor.Name) { return OriginalFormatPropertyDescriptor; }
			if (name == BinaryPropertyDescriptor.Name) { return BinaryPropertyDescriptor; }
			if (name == FolderPropertyDescriptor.Name) { return FolderPropertyDescriptor; }
			return base.GetPropertyByName(name);
		}

		#endregion

		#region Validations

		/// <summary>
		/// Adds messages for a description longer than 2000 characters and for an empty runtime
		/// path.
		/// </summary>
		protected override void ValidateProperties(Action<VerifyMessage> addMessage) {
			base.ValidateProperties(addMessage);
			DescriptionPropertyDescriptor.ValidateMaxLength(this, 2000, addMessage);
			RuntimePathPropertyDescriptor.ValidateMandatory(this, addMessage);
		}

		/// <summary>
		/// newValue is read but not changed here. After initialization, any theme whose login
		/// background image path equals the old path is pointed at the new one. Then the CSS cache
		/// is invalidated and each stylesheet whose URLs include the old path or the image's
		/// current referenceable URL refreshes its view.
		/// </summary>
		private void ValidateRuntimePathChange(ref string newValue) {
			string oldRuntimePath = _runtimePath;
			string newRuntimePath = newValue;

			if (isInitialized) {
				OwnerESpace.AllThemes
					.Apply(theme => {
						// A null old path is skipped, so the first computation of the path never
						// rewrites themes.
						if (oldRuntimePath != null && oldRuntimePath != newRuntimePath) {
							if (oldRuntimePath == theme.TryToGetThemeValue(ThemeProperty.LoginBackgroundImageRuntimePath.ToString())) {
								theme.AddOrUpdateThemeValue(ThemeProperty.LoginBackgroundImageRuntimePath, newRuntimePath);
							}
						}
					});
				OwnerESpace.InvalidateCssObjectsDictionaryCache();
				OwnerESpace.GetAllChildrenOfType<WebStyleSheet>()
					.Where((WebStyleSheet styleSheet) => {
						HashSet<string> urls = styleSheet.GetAllObjectsUrls();
						return urls.Contains(oldRuntimePath) || urls.Contains(ModelExtensions.GetReferenceableUrl(this));
					})
					.Apply(styleSheet => styleSheet.ForceViewRefresh());
			}
		}

		#endregion

		#region Property Descriptors

		#region PropertyMetadata

		public static PropertyMetadata DescriptionPropertyMetadata = new PropertyMetadata("Description", "Description", true, string.Empty, true, false, false, false, true, false, false, false, false, false, false, false, false, false);

		public static PropertyMetadata WidthPropertyMetadata = new PropertyMetadata("Width", "Width", true, string.Empty, false, false, false, false, false, false, false, false, false, false, false, false, false, false);

		public static PropertyMetadata HeightPropertyMetadata = new PropertyMetadata("Height", "Height", true, string.Empty, false, false, false, false, false, false, false, false, false, false, false, false, false, false);

		public static PropertyMetadata RuntimePathPropertyMetadata = new PropertyMetadata("RuntimePath", "RuntimePath", true, string.Empty, true, false, false, false, true, false, true, false, false, false, false, false, false, false);

		/// <summary>
		/// Used only as a marker attribute: saved as true when the runtime path is not saved, and
		/// read back in LoadPropertyAttributes to mark the path cache invalid.
		/// </summary>
		public static PropertyMetadata RuntimePathWasSkippedPropertyMetadata = new PropertyMetadata("RuntimePathWasSkipped", null, false, string.Empty, false, false, false, false, true, false, true, false, true, true, false, true, false, true);

		public static PropertyMetadata OriginalFilenamePropertyMetadata = new PropertyMetadata("OriginalFilename", "OriginalFilename", false, string.Empty, false, false, false, false, false, false, false, false, false, false, false, false, false, false);

		public static PropertyMetadata OriginalFormatPropertyMetadata = new PropertyMetadata("OriginalFormat", "Format", false, string.Empty, false, false, false, false, false, true, false, true, false, false, false, false, false, false);

		public static PropertyMetadata BinaryPropertyMetadata = new PropertyMetadata("Binary", "Binary", true, string.Empty, false, false, false, false, false, false, false, false, false, false, false, false, false, true);

		public static PropertyMetadata FolderPropertyMetadata = new PropertyMetadata("Folder", "Folder", true, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, true);

		public static PropertyMetadata NamePropertyMetadataDefault = new PropertyMetadata("Name", "Name", true, string.Empty, false, false, false, false, false, true, false, false, false, false, false, true, false, false);
		#endregion

		#region PropertyDescriptor

		/// <summary>
		/// Descriptor writes go through SetName, so edits made in the property grid get the same
		/// cleaning and clash resolution as code.
		/// </summary>
		public static NamePropertyDescriptor<AbstractImage> NamePropertyDescriptor = new NamePropertyDescriptor<AbstractImage>(
																												new PropertyDescriptorInfo(PropertyType.UNameType, "Name", "Name", null, null, false, false, false, true, true, false, false, obj => null),
																												o => o.GetNamePropertyMetadata(),
																												(obj) => obj.Name,
																												(obj, val) => obj.SetName(val));

		public static DescriptionPropertyDescriptor<AbstractImage> DescriptionPropertyDescriptor = new DescriptionPropertyDescriptor<AbstractImage>(
																												new PropertyDescriptorInfo(PropertyType.UDescriptionType, "Description", "Description", null, null, false, false, false, true, true, true, false, obj => null),
																												o => DescriptionPropertyMetadata,
																												(obj) => (obj.Description),
																												(obj, val) => obj.Description = (val));
		/// <summary>
		/// The null setter makes the descriptor read-only; width changes only through the protected
		/// setter, the constructors or merge. The same holds for the other descriptors with a null
		/// setter.
		/// </summary>
		public static IntegerPropertyDescriptor<AbstractImage> WidthPropertyDescriptor = new IntegerPropertyDescriptor<AbstractImage>(
																												new PropertyDescriptorInfo(PropertyType.UIntegerType, "Width", "Width", null, null, true, false, false, true, true, false, false, obj => 0),
																												o => WidthPropertyMetadata,
																												(obj) => obj.Width,
																												null);

		public static IntegerPropertyDescriptor<AbstractImage> HeightPropertyDescriptor = new IntegerPropertyDescriptor<AbstractImage>(
																												new PropertyDescriptorInfo(PropertyType.UIntegerType, "Height", "Height", null, null, true, false, false, true, true, false, false, obj => 0),
																												o => HeightPropertyMetadata,
																												(obj) => obj.Height,
																												null);

		/// <summary>
		/// The getter reads RuntimePath, so reading the descriptor value can trigger a cache
		/// refresh.
		/// </summary>
		public static StringPropertyDescriptor<AbstractImage> RuntimePathPropertyDescriptor = new StringPropertyDescriptor<AbstractImage>(
																												new PropertyDescriptorInfo(PropertyType.UTextType, "RuntimePath", "Runtime Path", null, null, true, false, true, true, true, false, false, obj => null),
																												o => RuntimePathPropertyMetadata,
																												(obj) => obj.RuntimePath,
																												null,
																												false);

		public static StringPropertyDescriptor<AbstractImage> OriginalFilenamePropertyDescriptor = new StringPropertyDescriptor<AbstractImage>(
																												new PropertyDescriptorInfo(PropertyType.UTextType, "OriginalFilename", "Original Filename", null, null, true, false, false, true, true, true, false, obj => null),
																												o => OriginalFilenamePropertyMetadata,
																												(obj) => obj.OriginalFilename,
																												null,
																												false);

		public static StringPropertyDescriptor<AbstractImage> OriginalFormatPropertyDescriptor = new StringPropertyDescriptor<AbstractImage>(
																												new PropertyDescriptorInfo(PropertyType.UTextType, "OriginalFormat", "Original Format", null, null, true, false, false, true, true, true, false, obj => null),
																												o => OriginalFormatPropertyMetadata,
																												(obj) => obj.OriginalFormat,
																												null,
																												false);

		public static BinaryPropertyDescriptor<AbstractImage> BinaryPropertyDescriptor = new BinaryPropertyDescriptor<AbstractImage>(
																												new PropertyDescriptorInfo(PropertyType.UBinaryDataType, "Binary", "Image Content", null, null, true, false, false, true, true, false, false, obj => null),
																												o => BinaryPropertyMetadata,
																												(obj) => obj.Binary,
																												null);

		/// <summary>
		/// Writes go through the Folder property, so ValidateFolderChange and referer bookkeeping
		/// apply.
		/// </summary>
		public static ModelObjectPropertyDescriptor<AbstractImage, AbstractModelFolder> FolderPropertyDescriptor = new ModelObjectPropertyDescriptor<AbstractImage, AbstractModelFolder>(
																												new PropertyDescriptorInfo(PropertyType.UReferenceType, "Folder", "Folder", null, null, false, false, false, false, false, true, false, obj => null),
																												o => FolderPropertyMetadata,
																												(obj) => obj.Folder,
																												(obj, val) => obj.Folder = val);

		#endregion

		#endregion

		#region Events

		/// <summary>
		/// Built on first use as a map from each ImageFormat member name, lowercased, to the
		/// member; the IImageSignature OriginalFormat getter looks stored names up in it.
		/// </summary>
		internal static readonly Lazy<Dictionary<string, ImageFormat>> ImageFormatNameToImageFormat = new Lazy<Dictionary<string, ImageFormat>>(() => Enum.GetValues(typeof(ImageFormat)).Cast<ImageFormat>().ToDictionary(v => v.ToString().ToLower(), v => v));

		#endregion

		#region Private fields for properties

		/// <summary>
		/// Shared by all images and keyed by the binary arrays. Every access in this type locks on
		/// the dictionary itself.
		/// </summary>
		private static readonly WeakReferenceDictionary<byte[], ImageMetadata> BinaryToImageMetadataCache = new WeakReferenceDictionary<byte[], ImageMetadata>();

		#region Getter and Setter for _name field

		/// <summary>
		/// Static getter and setter pairs give the undo system direct access to each field, so undo
		/// and redo restore values without going back through the Set methods.
		/// </summary>
		private static Func<AbstractImage, string> _nameGetter = (obj) => obj._name;

		private static Action<AbstractImage, string> _nameSetter = (obj, val) => obj._name = val;
		#endregion

		#region Getter and Setter for _description field

		private static Func<AbstractImage, string> _descriptionGetter = (obj) => obj._description;

		private static Action<AbstractImage, string> _descriptionSetter = (obj, val) => obj._description = val;
		#endregion

		#region Getter and Setter for _width field

		private static Func<AbstractImage, int> _widthGetter = (obj) => obj._width;

		private static Action<AbstractImage, int> _widthSetter = (obj, val) => obj._width = val;
		#endregion

		#region Getter and Setter for _height field

		private static Func<AbstractImage, int> _heightGetter = (obj) => obj._height;

		private static Action<AbstractImage, int> _heightSetter = (obj, val) => obj._height = val;
		#endregion

		#region Getter and Setter for _runtimePath field

		private static Func<AbstractImage, string> _runtimePathGetter = (obj) => obj._runtimePath;

		private static Action<AbstractImage, string> _runtimePathSetter = (obj, val) => obj._runtimePath = val;
		#endregion

		#region Getter and Setter for _originalFilename field

		private static Func<AbstractImage, string> _originalFilenameGetter = (obj) => obj._originalFilename;

		private static Action<AbstractImage, string> _originalFilenameSetter = (obj, val) => obj._originalFilename = val;
		#endregion

		#region Getter and Setter for _originalFormat field

		private static Func<AbstractImage, string> _originalFormatGetter = (obj) => obj._originalFormat;

		private static Action<AbstractImage, string> _originalFormatSetter = (obj, val) => obj._originalFormat = val;
		#endregion

		#region Getter and Setter for _binary field

		private static Func<AbstractImage, byte[]> _binaryGetter = (obj) => obj._binary;

		private static Action<AbstractImage, byte[]> _binarySetter = (obj, val) => obj._binary = val;
		#endregion

		#region Getter and Setter for _folder field

		private static Func<AbstractImage, AbstractModelFolder> _folderGetter = (obj) => obj._folder;

		private static Action<AbstractImage, AbstractModelFolder> _folderSetter = (obj, val) => obj._folder = val;
		#endregion

		#region Getter and Setter for _runtimePathValueIsValid field

		private static Func<AbstractImage, bool> _runtimePathValueIsValidGetter = (obj) => obj._runtimePathValueIsValid;

		private static Action<AbstractImage, bool> _runtimePathValueIsValidSetter = (obj, val) => obj._runtimePathValueIsValid = val;
		#endregion
		#endregion

		#region Constructors

		/// <summary>
		/// Subscribes once, when the type is initialized, so every eSpace unload prunes the shared
		/// metadata cache.
		/// </summary>
		private static void ExtraAbstractImageStaticConstructor() {
			ESpaceInstances.ESpaceUnload += eSpace => ClearESpaceDependentImagesCaches(eSpace);
		}

		static AbstractImage() {
			ExtraAbstractImageStaticConstructor();
		}

		/// <summary>
		/// Sets each property through its setter under one write lock, so each assignment records
		/// undo and raises updates. The name is set last through the clash-resolving path.
		/// Description, runtime path and folder are left unset; the runtime path is computed later
		/// from the invalidated cache.
		/// </summary>
		protected AbstractImage(AbstractObject parent, string name, int width, int height, string originalFilename, string originalFormat, byte[] binary) : base(parent) {
			EnterWriteLock();
			try {
				//Properties
				Width = width;
				Height = height;
				OriginalFilename = originalFilename;
				OriginalFormat = originalFormat;
				Binary = binary;
				SetName(name);
			} finally {
				ExitWriteLock();
			}
		}

		private void ExtraOnAfterInit() {
			isInitialized = true;
			RefreshStyleSheets();
		}

		/// <summary>
		/// Invalidates cached values before marking the image initialized, so the first stylesheet
		/// refresh and the next RuntimePath read work from a recomputed path.
		/// </summary>
		public override void OnAfterInit() {
			base.OnAfterInit();
			InvalidateAllCacheProperties();
			ExtraOnAfterInit();
		}

		protected AbstractImage(ObjectKey key) : base(key) { }

		/// <summary>
		/// Same steps as the other constructor, with an explicit object key.
		/// </summary>
		protected internal AbstractImage(AbstractObject parent, ObjectKey key, string name, int width, int height, string originalFilename, string originalFormat, byte[] binary) : base(parent, key) {
			EnterWriteLock();
			try {
				//Properties
				Width = width;
				Height = height;
				OriginalFilename = originalFilename;
				OriginalFormat = originalFormat;
				Binary = binary;
				SetName(name);
			} finally {
				ExitWriteLock();
			}
		}

		/// <summary>
		/// Marks a deserialized image initialized and refreshes stylesheets, as OnAfterInit does
		/// for new ones.
		/// </summary>
		private void ExtraDeserialize(IUndoDeserializer reader) {
			isInitialized = true;
			RefreshStyleSheets();
		}

		/// <summary>
		/// Reads fields straight into storage, in the same order Serialize writes them for undo,
		/// including the cache flag that is written only when ForUndo is set. Any change to that
		/// order must be made in both places.
		/// </summary>
		protected AbstractImage(IUndoDeserializer reader) : base(reader) {
			//Properties
			//Do not call properties in the constructors, the overriden methods will not behave properly
			reader.Read(out _name);
			reader.Read(out _description);
			reader.Read(out _width);
			reader.Read(out _height);
			reader.Read(out _runtimePath);
			reader.Read(out _runtimePathValueIsValid);
			reader.Read(out _originalFilename);
			reader.Read(out _originalFormat);
			reader.Read(out byte[] reader_binary);
			// Assigning through _binary creates the holder without recording undo.
			_binary = reader_binary;
			reader.Read(out _folder);


			ExtraDeserialize(reader);
		}

		#endregion

		#region Serialize

		/// <summary>
		/// Each field is written only if the writer accepts its metadata. The runtime path cache
		/// flag follows the path only for undo snapshots, so saved files carry just the path.
		/// </summary>
		public override void Serialize(IBinarySerializer writer) {
			base.Serialize(writer);
			if (writer.ShouldSerialize(this.GetNamePropertyMetadata())) { writer.Write(this._name); }
			if (writer.ShouldSerialize(DescriptionPropertyMetadata)) { writer.Write(this._description); }
			if (writer.ShouldSerialize(WidthPropertyMetadata)) { writer.Write(this._width); }
			if (writer.ShouldSerialize(HeightPropertyMetadata)) { writer.Write(this._height); }
			if (writer.ShouldSerialize(RuntimePathPropertyMetadata)) {
				writer.Write(this._runtimePath);
				if (writer.ForUndo) {
					writer.Write(this._runtimePathValueIsValid);
				}
			}
			if (writer.ShouldSerialize(OriginalFilenamePropertyMetadata)) { writer.Write(this._originalFilename); }
			if (writer.ShouldSerialize(OriginalFormatPropertyMetadata)) { writer.Write(this._originalFormat); }
			if (writer.ShouldSerialize(BinaryPropertyMetadata)) { writer.Write(this._binary); }
			if (writer.ShouldSerialize(FolderPropertyMetadata)) { writer.Write(this._folder); }
		}

		#endregion

		#region Attributes

		/// <summary>
		/// Assigns fields directly, so loading records no undo and raises no updates. The cache
		/// flag is the inverse of the skipped marker: a file that omitted the runtime path marks it
		/// invalid.
		/// </summary>
		public override void LoadPropertyAttributes(IObjectAttributeReader loader) {
			base.LoadPropertyAttributes(loader);
			this._name = loader.GetString(GetNamePropertyMetadata());
			this._description = loader.GetString(DescriptionPropertyMetadata);
			this._width = loader.GetInteger(WidthPropertyMetadata);
			this._height = loader.GetInteger(HeightPropertyMetadata);
			this._runtimePath = loader.GetString(RuntimePathPropertyMetadata);
			this._runtimePathValueIsValid = !loader.GetBoolean(RuntimePathWasSkippedPropertyMetadata);
			this._originalFilename = loader.GetString(OriginalFilenamePropertyMetadata);
			this._originalFormat = loader.GetString(OriginalFormatPropertyMetadata);
			this._folder = loader.LoadReference<AbstractModelFolder>(this, FolderPropertyMetadata);
		}

		/// <summary>
		/// Signature serializers save the original name instead of the current one. When the
		/// runtime path is not saved, the skipped marker is saved in its place, so a reload knows
		/// the path must be recomputed.
		/// </summary>
		public override void SavePropertyAttributes(IXmlSerializer saver) {
			base.SavePropertyAttributes(saver);
			if (saver.ShouldSave(this, GetNamePropertyMetadata())) { saver.AddAttribute(GetNamePropertyMetadata(), saver.IsSignatureSerializer ? ModelExtensions.GetOriginalNameOrName(this) : _name); }
			if (saver.ShouldSave(this, DescriptionPropertyMetadata)) { saver.AddAttribute(DescriptionPropertyMetadata, _description); }
			if (saver.ShouldSave(this, WidthPropertyMetadata)) { saver.AddAttribute(WidthPropertyMetadata, _width); }
			if (saver.ShouldSave(this, HeightPropertyMetadata)) { saver.AddAttribute(HeightPropertyMetadata, _height); }
			if (saver.ShouldSave(this, RuntimePathPropertyMetadata)) {
				saver.AddAttribute(RuntimePathPropertyMetadata, _runtimePath);
			} else { // Save a flag when not saving the property value, just to know why we are not saving this property
				saver.AddAttribute(RuntimePathWasSkippedPropertyMetadata, true);
			}
			if (saver.ShouldSave(this, OriginalFilenamePropertyMetadata)) { saver.AddAttribute(OriginalFilenamePropertyMetadata, _originalFilename); }
			if (saver.ShouldSave(this, OriginalFormatPropertyMetadata)) { saver.AddAttribute(OriginalFormatPropertyMetadata, _originalFormat); }
			if (saver.ShouldSave(this, FolderPropertyMetadata)) { saver.SaveReference(this, FolderPropertyMetadata, null, (_folder != null) ? _folder : null); }
		}

		#endregion

		#region Elements

		/// <summary>
		/// The binary content is stored as an element rather than an attribute and is loaded
		/// through _binary without undo.
		/// </summary>
		public override void LoadPropertyElements(IObjectAttributeReader loader) {
			base.LoadPropertyElements(loader);
			this._binary = loader.GetElementBinary(BinaryPropertyMetadata);
		}

		public override void SavePropertyElements(IXmlSerializer saver) {
			base.SavePropertyElements(saver);
			if (saver.ShouldSave(this, BinaryPropertyMetadata)) { saver.AddElement(BinaryPropertyMetadata, _binary); }
		}

		#endregion

		#region ReplaceReferences

		/// <summary>
		/// A replacement that is not a folder becomes null through the as cast. ReferenceReplaced
		/// skips ValidateFolderChange but still records undo and updates referers.
		/// </summary>
		public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject) {
			base.ReplaceReferences(previousObject, newObject);

			if (_folder != null && (object)previousObject == (object)_folder) {
				AbstractModelFolder newAbstractModelFolder = newObject as AbstractModelFolder;
				SetFolder(newAbstractModelFolder, SetReason.ReferenceReplaced);

			}

		}

		/// <summary>
		/// Asserts that change tracking is off, because the folder field is cleared directly with
		/// no undo record and no referer removal.
		/// </summary>
		public override void CleanupReferences(AbstractObject previousObject) {
			base.CleanupReferences(previousObject);

			DebugExtensions.MustBeFalse(OwnerESpace.TrackChanges);

			if (_folder != null && (object)previousObject == (object)_folder) {
				_folder = null;
			}

		}

		#endregion

		#region ReferedObjects

		/// <summary>
		/// Yields the base references first, then the folder when one is set.
		/// </summary>
		public override IEnumerable<AbstractObject> ReferedObjects {
			get {
				foreach (AbstractObject referedObject in base.ReferedObjects) {
					yield return referedObject;
				}
				if (_folder != null) { yield return _folder; }
			}
		}

		#endregion

		#region Merge

		/// <summary>
		/// Raises one property update for each field that merge set, since merge may assign fields
		/// without notifying.
		/// </summary>
		protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet) {
			base.CallEventsForMergedProperties(wasSet);
			if (wasSet(GetNamePropertyMetadata())) { OnPropertyUpdate(GetNamePropertyMetadata()); }
			if (wasSet(DescriptionPropertyMetadata)) { OnPropertyUpdate(DescriptionPropertyMetadata); }
			if (wasSet(WidthPropertyMetadata)) { OnPropertyUpdate(WidthPropertyMetadata); }
			if (wasSet(HeightPropertyMetadata)) { OnPropertyUpdate(HeightPropertyMetadata); }
			if (wasSet(RuntimePathPropertyMetadata)) { OnPropertyUpdate(RuntimePathPropertyMetadata); }
			if (wasSet(OriginalFilenamePropertyMetadata)) { OnPropertyUpdate(OriginalFilenamePropertyMetadata); }
			if (wasSet(OriginalFormatPropertyMetadata)) { OnPropertyUpdate(OriginalFormatPropertyMetadata); }
			if (wasSet(BinaryPropertyMetadata)) { OnPropertyUpdate(BinaryPropertyMetadata); }
			if (wasSet(FolderPropertyMetadata)) { OnPropertyUpdate(FolderPropertyMetadata); }
		}

		/// <summary>
		/// For each property, either records it as skipped or copies the foreign value with the
		/// Merge reason, which skips name clash resolution and runtime path and folder validation.
		/// For example, if the match skips Binary, Binary is added to skippedProperties and the
		/// local content is kept.
		/// </summary>
		internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties) {
			base.MergeRegularProperties(skippedProperties);
			AbstractImage foreignAbstractImage = (AbstractImage)Match.ForeignObject;
			if (Match.SkipProperty(GetNamePropertyMetadata())) {
				skippedProperties.Add(GetNamePropertyMetadata());
			} else {
				SetName(foreignAbstractImage.Name, SetReason.Merge);
			}
			if (Match.SkipProperty(DescriptionPropertyMetadata)) {
				skippedProperties.Add(DescriptionPropertyMetadata);
			} else {
				SetDescription(foreignAbstractImage.Description, SetReason.Merge);
			}
			if (Match.SkipProperty(WidthPropertyMetadata)) {
				skippedProperties.Add(WidthPropertyMetadata);
			} else {
				SetWidth(foreignAbstractImage.Width, SetReason.Merge);
			}
			if (Match.SkipProperty(HeightPropertyMetadata)) {
				skippedProperties.Add(HeightPropertyMetadata);
			} else {
				SetHeight(foreignAbstractImage.Height, SetReason.Merge);
			}
			if (Match.SkipProperty(RuntimePathPropertyMetadata)) {
				skippedProperties.Add(RuntimePathPropertyMetadata);
			} else {
				SetRuntimePath(foreignAbstractImage.RuntimePath, SetReason.Merge);
			}
			if (Match.SkipProperty(OriginalFilenamePropertyMetadata)) {
				skippedProperties.Add(OriginalFilenamePropertyMetadata);
			} else {
				SetOriginalFilename(foreignAbstractImage.OriginalFilename, SetReason.Merge);
			}
			if (Match.SkipProperty(OriginalFormatPropertyMetadata)) {
				skippedProperties.Add(OriginalFormatPropertyMetadata);
			} else {
				SetOriginalFormat(foreignAbstractImage.OriginalFormat, SetReason.Merge);
			}
			if (Match.SkipProperty(BinaryPropertyMetadata)) {
				skippedProperties.Add(BinaryPropertyMetadata);
			} else {
				SetBinary(foreignAbstractImage.Binary, SetReason.Merge);
			}
			if (Match.SkipProperty(FolderPropertyMetadata)) {
				skippedProperties.Add(FolderPropertyMetadata);
			} else {
				var folder = foreignAbstractImage.Folder;
				// The foreign folder is mapped to its local counterpart, and a local folder that
				// is a zombie is treated as no folder.
				var newFolder = folder == null ? null : (AbstractModelFolder)MatchTree.ForeignToLocal(folder);
				if (newFolder != null && newFolder.IsZombie) { newFolder = null; }
				SetFolder(newFolder, SetReason.Merge);
			}
		}

		#endregion

		#region Cache Properties

		/// <summary>
		/// Setting false always notifies the eSpace of an invalidation, even if the flag was
		/// already false. An undo record is created only when the value actually changes.
		/// </summary>
		private bool RuntimePathValueIsValid {
			get => _runtimePathValueIsValid;
			set {
				if (!value) {
					OwnerESpace.OnCachePropertyInvalidation(this);
				}
				if (value != _runtimePathValueIsValid) {
					Operations.CreateChangeField(this, _runtimePathValueIsValidGetter, _runtimePathValueIsValidSetter, typeof(bool));
					_runtimePathValueIsValid = value;
				}
			}
		}
		internal void InvalidateRuntimePath() {
			RuntimePathValueIsValid = false;
		}

		internal override void InvalidateAllCacheProperties() {
			base.InvalidateAllCacheProperties();
			InvalidateRuntimePath();
		}

		internal override bool HasInvalidCacheProperties => base.HasInvalidCacheProperties || !RuntimePathValueIsValid;

		/// <summary>
		/// The flag is set to true before the path is recomputed, so any RuntimePath read during
		/// the recomputation does not start another refresh.
		/// </summary>
		internal override void RefreshCacheProperties() {
			base.RefreshCacheProperties();

			if (!RuntimePathValueIsValid) {
				RuntimePathValueIsValid = true;
				RuntimePath = CalculateRuntimePath();
			}
		}

		#region OnAfterLoad
		private void ExtraOnAfterLoad() {
			isInitialized = true;
		}
		/// <summary>
		/// After load the runtime path is treated as valid and the image as initialized, which
		/// enables stylesheet refreshes from then on.
		/// </summary>
		internal override void OnAfterLoad() {
			base.OnAfterLoad();
			_runtimePathValueIsValid = true;
			ExtraOnAfterLoad();
		}
		#endregion

		#endregion

		#region RefreshState
		/// <summary>
		/// For imports and merges, caches are invalidated before the base refresh runs, and the
		/// folder is coerced after it.
		/// </summary>
		protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter) {
			if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject) {
				InvalidateAllCacheProperties();
			}

			base.InnerRefreshState(reason, wasSet, additionalDataGetter);

			if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject) {
				// This is needed for toolbar icon resources to be properly cleaned and not
				// reference to wrong folders
				FolderPropertyDescriptor.CoerceValueAndKeepPrevious(this);
			}
		}
		#endregion

		#region IObjectWithWritableName
		bool IObjectWithWritableName.NameIsOptional => false;

		PropertyDescriptor IObjectWithWritableName.NamePropertyDescriptor => NamePropertyDescriptor;
		#endregion

		#region IObjectWithModelFolder
		IPropertyMetadata IObjectWithModelFolder.FolderPropertyMetadata => FolderPropertyMetadata;
		#endregion

		#region IObjectInTreeView

		/// <summary>
		/// Places the image under its folder in the tree view.
		/// </summary>
		public override AbstractObject CustomViewParent {
			get { return Folder; }
		}

		#endregion

		#region GetDisplayNameUsedInReference

		/// <summary>
		/// Prefixes the folder's display name with a backslash. For example, folder "Icons" and
		/// base name "Logo" give "Icons\Logo".
		/// </summary>
		public override string GetDisplayNameUsedInReference(AbstractObject referer) {
			if (Folder != null) {
				return String.Concat(Folder.DisplayName, "\\", base.GetDisplayNameUsedInReference(referer));
			}
			return base.GetDisplayNameUsedInReference(referer);
		}

		#endregion

		#region IObjectWithDescription

		PropertyMetadata IObjectWithDescription.DescriptionPropertyMetadata {
			get {
				return DescriptionPropertyMetadata;
			}
		}

		string IObjectWithDescription.CompleteDescription {
			get {
				return Description;
			}
		}

		#endregion

		#region Property Descriptors Collection

		/// <summary>
		/// Lists this type's nine descriptors in declaration order. It is built without a lock,
		/// unlike PropertyCollection.
		/// </summary>
		protected override List<IPropertyDescriptor> SpecificPropertyCollection {
			get {
				if (specificProperties == null) {
					specificProperties = new List<IPropertyDescriptor> {
					NamePropertyDescriptor,
					DescriptionPropertyDescriptor,
					WidthPropertyDescriptor,
					HeightPropertyDescriptor,
					RuntimePathPropertyDescriptor,
					OriginalFilenamePropertyDescriptor,
					OriginalFormatPropertyDescriptor,
					BinaryPropertyDescriptor,
					FolderPropertyDescriptor
					};
				}
				return specificProperties;
			}
		}

		/// <summary>
		/// Built once under a lock on the type. inheritedProperties starts empty, so the collection
		/// holds the specific descriptors reordered by CustomizePropertiesOrder.
		/// </summary>
		protected override List<IPropertyDescriptor> PropertyCollection {
			get {
				lock (typeof(AbstractImage)) {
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

		#endregion

		#region AbstractImageScopeCache class

		/// <summary>
		/// Adds no entries beyond the base scope cache.
		/// </summary>
		protected class AbstractImageScopeCache : AbstractObjectScopeCache {
			private AbstractImage Owner => (AbstractImage)owner;

			public AbstractImageScopeCache(AbstractImage owner) : base(owner) { }

			protected override void AddEntries() {
				base.AddEntries();
			}
		}

		#endregion

		#region AbstractImageScopeEntry class

		/// <summary>
		/// Adds a runtime "URL" property of text type to the scope children of the image.
		/// </summary>
		protected class AbstractImageScopeEntry : AbstractObjectScopeEntry {
			private AbstractImage Owner => (AbstractImage)OwnerObject;

			public AbstractImageScopeEntry(ScopeEntry parent, AbstractObject context, AbstractImage owner) : base(parent, context, owner) { }

			protected override IEnumerable<ScopeEntry> GetChildren() {
				return base.GetChildren().Concat(GetRuntimeProperties());
			}

			private IEnumerable<ScopeEntry> GetRuntimeProperties() {
				yield return new RuntimeProperty(this, context, "URL", true, TypeKind.Text);
			}
		}

		#endregion

		/// <summary>
		/// Null or empty input gives 0. Other values are converted by CssParser.ToPx with 12 as its
		/// second argument, and the cast to int drops the fraction.
		/// </summary>
		internal static int GetSize(string size) =>
			size.IsNullOrEmpty() ? 0 : (int)CssParser.ToPx(size, 12d);
	}
}
