/*
 * Builds the static reflection-free metadata for ReferenceWebBlock: typed getter and setter
 * delegates, per-property and per-collection metadata records, and property descriptors, all
 * filled in once by the static constructor. There are two layers of accessors. The private
 * delegates read and write the backing fields directly, while the descriptors wrap lambdas that go
 * through the public properties (and SetName for the name). Fourteen scalar properties get a
 * PropertyMetadata and a descriptor; six collections get a CollectionMetadata but no descriptor.
 * Each descriptor fetches its metadata through a lambda over the matching public static field, so
 * the two are paired only by that reference.
 */
using System;
using ServiceStudio.WeakReferences;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Undo;
using ServiceStudio.Serialization;
using ServiceStudio.Import;
using static ServiceStudio.Model.WebWidgets;
using BridaNia.ObjectKeys;

using static ServiceStudio.Model.Variables;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.Model.Concurrency;
using BridaNia.Model.UI.Mobile;
using BridaNia.MetaModel.Enumerations;
using BridaNia.MetaModel.ModelFeatures;
namespace ServiceStudio.Model.NewRuntime {
#nullable enable
	public sealed partial class ReferenceWebBlock : AbstractReferenceWebBlock, BridaNia.Model.IFlowNodeSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.UI.IBlockSignature, BridaNia.Model.UI.IUIFlowNodeSignature, BridaNia.Model.UI.Mobile.IMobileBlockSignature, BridaNia.Model.UI.Mobile.IMobileFlowNodeSignature, ServiceStudio.Model.Interfaces.ITopLevelReferenceElement, ServiceStudio.Model.Interfaces.IUserVisibleReferenceElement, ServiceStudio.Model.Interfaces.IReferenceElement, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.Model.Interfaces.ISignatureVisibleReferenceElement, ServiceStudio.Model.Interfaces.IObjectWithWritableOriginalName, ServiceStudio.Model.Interfaces.IObjectWithOriginalName, ServiceStudio.Model.Interfaces.IReadOnlyObjectWithMutableName, ServiceStudio.Model.Interfaces.IObjectWithWritableName, ServiceStudio.Model.Interfaces.IObjectWithDescription, ServiceStudio.Model.Interfaces.IObjectWithChangeTracking, ServiceStudio.Model.Interfaces.IClientWebBlock, ServiceStudio.Model.Interfaces.IWebBlock, ServiceStudio.Model.Interfaces.IInputParametersProvider, ServiceStudio.Model.Interfaces.IReferedByName, ServiceStudio.Model.Interfaces.IPlaceholdersProvider, ServiceStudio.Model.Interfaces.IWebWidgetOwner, ServiceStudio.Model.Interfaces.IWidgetOwner, ServiceStudio.Model.Interfaces.ITopLevelWidgetParent, ServiceStudio.Model.Interfaces.IContentObject, ServiceStudio.Model.Interfaces.IObjectWithWebStyleSheet, ServiceStudio.Model.Interfaces.ITopLevelWebWidgetParent, ServiceStudio.Model.Interfaces.IScreenFlowNode, ServiceStudio.Model.Interfaces.INodeWithFlowInNameUsedInReference, ServiceStudio.Model.Interfaces.IClientPlaceholdersProvider, ServiceStudio.Model.Interfaces.ICustomEventsProvider, ServiceStudio.Model.Interfaces.IObjectWithJsController, ServiceStudio.Model.Interfaces.IObjectWithJsModule, ServiceStudio.Model.Interfaces.IObjectWithJsModel, ServiceStudio.Model.Interfaces.IObjectWithCustomizableIcon, ServiceStudio.Model.Interfaces.IObjectWithServerSideController, ServiceStudio.Model.Interfaces.IReferenceWebBlock, ServiceStudio.Model.Interfaces.IObjectWithJsMvc {
		// Field-level getters, one per backing field: fourteen for scalar properties and six for
		// collections. Each one returns the private field as stored, without passing through the
		// public property.
		private static readonly Func<ReferenceWebBlock, string> _nameGetter;
		private static readonly Func<ReferenceWebBlock, string> _descriptionGetter;
		private static readonly Func<ReferenceWebBlock, byte[]> _imageGetter;
		private static readonly Func<ReferenceWebBlock, bool> _hiddenGetter;
		private static readonly Func<ReferenceWebBlock, bool> _hasScreenDestinationGetter;
		private static readonly Func<ReferenceWebBlock, string> _createdByGetter;
		private static readonly Func<ReferenceWebBlock, string> _lastModifiedByGetter;
		private static readonly Func<ReferenceWebBlock, DateTime> _lastModifiedDateGetter;
		private static readonly Func<ReferenceWebBlock, string> _lastMergedByGetter;
		private static readonly Func<ReferenceWebBlock, DateTime> _lastMergedDateGetter;
		private static readonly Func<ReferenceWebBlock, ObjectKey> _originalKeyGetter;
		private static readonly Func<ReferenceWebBlock, string> _originalNameGetter;
		private static readonly Func<ReferenceWebBlock, Guid> _fullSignatureHashGetter;
		private static readonly Func<ReferenceWebBlock, Guid> _compatibilitySignatureHashGetter;
		private static readonly Func<ReferenceWebBlock, ISSSequence<ReferenceSerializableInputParameter>> _inputParametersGetter;
		private static readonly Func<ReferenceWebBlock, ReferenceWebStyleSheet> _styleSheetGetter;
		private static readonly Func<ReferenceWebBlock, ISSSequence<NRWebWidgets.AbstractReferenceTopLevelWidget>> _referenceWidgetsGetter;
		private static readonly Func<ReferenceWebBlock, JavaScript> _javaScriptGetter;
		private static readonly Func<ReferenceWebBlock, RichJavaScript> _onRenderJavascriptGetter;
		private static readonly Func<ReferenceWebBlock, ISSCollection<ReferenceWebBlockCustomEvent>> _customEventsGetter;
		// Field-level setters matching the getters above one for one. Each one assigns the private
		// field directly, so no code in the public property setter runs when these are used.
		private static readonly Action<ReferenceWebBlock, string> _nameSetter;
		private static readonly Action<ReferenceWebBlock, string> _descriptionSetter;
		private static readonly Action<ReferenceWebBlock, byte[]> _imageSetter;
		private static readonly Action<ReferenceWebBlock, bool> _hiddenSetter;
		private static readonly Action<ReferenceWebBlock, bool> _hasScreenDestinationSetter;
		private static readonly Action<ReferenceWebBlock, string> _createdBySetter;
		private static readonly Action<ReferenceWebBlock, string> _lastModifiedBySetter;
		private static readonly Action<ReferenceWebBlock, DateTime> _lastModifiedDateSetter;
		private static readonly Action<ReferenceWebBlock, string> _lastMergedBySetter;
		private static readonly Action<ReferenceWebBlock, DateTime> _lastMergedDateSetter;
		private static readonly Action<ReferenceWebBlock, ObjectKey> _originalKeySetter;
		private static readonly Action<ReferenceWebBlock, string> _originalNameSetter;
		private static readonly Action<ReferenceWebBlock, Guid> _fullSignatureHashSetter;
		private static readonly Action<ReferenceWebBlock, Guid> _compatibilitySignatureHashSetter;
		private static readonly Action<ReferenceWebBlock, ISSSequence<ReferenceSerializableInputParameter>> _inputParametersSetter;
		private static readonly Action<ReferenceWebBlock, ReferenceWebStyleSheet> _styleSheetSetter;
		private static readonly Action<ReferenceWebBlock, ISSSequence<NRWebWidgets.AbstractReferenceTopLevelWidget>> _referenceWidgetsSetter;
		private static readonly Action<ReferenceWebBlock, JavaScript> _javaScriptSetter;
		private static readonly Action<ReferenceWebBlock, RichJavaScript> _onRenderJavascriptSetter;
		private static readonly Action<ReferenceWebBlock, ISSCollection<ReferenceWebBlockCustomEvent>> _customEventsSetter;
		// One metadata record per scalar property, shared by every instance. The descriptors below
		// return these same objects from their metadata lambdas.
		public static readonly PropertyMetadata NamePropertyMetadata;
		public static readonly PropertyMetadata DescriptionPropertyMetadata;
		public static readonly PropertyMetadata ImagePropertyMetadata;
		public static readonly PropertyMetadata HiddenPropertyMetadata;
		public static readonly PropertyMetadata HasScreenDestinationPropertyMetadata;
		public static readonly PropertyMetadata CreatedByPropertyMetadata;
		public static readonly PropertyMetadata LastModifiedByPropertyMetadata;
		public static readonly PropertyMetadata LastModifiedDatePropertyMetadata;
		public static readonly PropertyMetadata LastMergedByPropertyMetadata;
		public static readonly PropertyMetadata LastMergedDatePropertyMetadata;
		public static readonly PropertyMetadata OriginalKeyPropertyMetadata;
		public static readonly PropertyMetadata OriginalNamePropertyMetadata;
		public static readonly PropertyMetadata FullSignatureHashPropertyMetadata;
		public static readonly PropertyMetadata CompatibilitySignatureHashPropertyMetadata;
		// Collection metadata for the six child collections, each keyed by its CollectionIndex
		// value. Unlike the scalar properties, these have no descriptor in this class.
		public static readonly CollectionMetadata InputParametersCollectionMetadata;
		public static readonly CollectionMetadata StyleSheetCollectionMetadata;
		public static readonly CollectionMetadata ReferenceWidgetsCollectionMetadata;
		public static readonly CollectionMetadata JavaScriptCollectionMetadata;
		public static readonly CollectionMetadata OnRenderJavascriptCollectionMetadata;
		public static readonly CollectionMetadata CustomEventsCollectionMetadata;
		// Public descriptors for the fourteen scalar properties. The descriptor's type sets how a
		// value is edited: a name, description, icon, Boolean, string, DateTime or a generic key
		// or Guid.
		public static readonly NamePropertyDescriptor<ReferenceWebBlock> NamePropertyDescriptor;
		public static readonly DescriptionPropertyDescriptor<ReferenceWebBlock> DescriptionPropertyDescriptor;
		public static readonly IconPropertyDescriptor<ReferenceWebBlock> ImagePropertyDescriptor;
		public static readonly BooleanPropertyDescriptor<ReferenceWebBlock> HiddenPropertyDescriptor;
		public static readonly BooleanPropertyDescriptor<ReferenceWebBlock> HasScreenDestinationPropertyDescriptor;
		public static readonly StringPropertyDescriptor<ReferenceWebBlock> CreatedByPropertyDescriptor;
		public static readonly StringPropertyDescriptor<ReferenceWebBlock> LastModifiedByPropertyDescriptor;
		public static readonly DateTimePropertyDescriptor<ReferenceWebBlock> LastModifiedDatePropertyDescriptor;
		public static readonly StringPropertyDescriptor<ReferenceWebBlock> LastMergedByPropertyDescriptor;
		public static readonly DateTimePropertyDescriptor<ReferenceWebBlock> LastMergedDatePropertyDescriptor;
		public static readonly PropertyDescriptor<ReferenceWebBlock, ObjectKey> OriginalKeyPropertyDescriptor;
		public static readonly StringPropertyDescriptor<ReferenceWebBlock> OriginalNamePropertyDescriptor;
		public static readonly PropertyDescriptor<ReferenceWebBlock, Guid> FullSignatureHashPropertyDescriptor;
		public static readonly PropertyDescriptor<ReferenceWebBlock, Guid> CompatibilitySignatureHashPropertyDescriptor;
		// Because every field here is static readonly, it can only be assigned in this
		// constructor. The runtime runs the constructor once, before the first static member
		// access or instance creation. The order inside it matters only where one value reads
		// another: the descriptors are built last. Their metadata lambdas read the static metadata
		// fields when they are invoked, not when they are created, but building them last still
		// keeps every field set before the constructor returns.
		static ReferenceWebBlock() {
			// Field accessors come in getter/setter pairs in the same order as the declarations. A
			// new property needs both delegates added here and its fields declared above, or the
			// static readonly field stays null.
			_nameGetter = obj => obj._name;
			_nameSetter = (obj, val) => obj._name = val;
			_descriptionGetter = obj => obj._description;
			_descriptionSetter = (obj, val) => obj._description = val;
			_imageGetter = obj => obj._image;
			_imageSetter = (obj, val) => obj._image = val;
			_hiddenGetter = obj => obj._hidden;
			_hiddenSetter = (obj, val) => obj._hidden = val;
			_hasScreenDestinationGetter = obj => obj._hasScreenDestination;
			_hasScreenDestinationSetter = (obj, val) => obj._hasScreenDestination = val;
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
			// OriginalKey is stored as an ObjectKey, and these delegates pass the reference
			// through unchanged.
			_originalKeyGetter = obj => obj._originalKey;
			_originalKeySetter = (obj, val) => obj._originalKey = val;
			_originalNameGetter = obj => obj._originalName;
			_originalNameSetter = (obj, val) => obj._originalName = val;
			// The two signature hashes are Guid values, so these delegates copy the struct rather
			// than share a reference.
			_fullSignatureHashGetter = obj => obj._fullSignatureHash;
			_fullSignatureHashSetter = (obj, val) => obj._fullSignatureHash = val;
			_compatibilitySignatureHashGetter = obj => obj._compatibilitySignatureHash;
			_compatibilitySignatureHashSetter = (obj, val) => obj._compatibilitySignatureHash = val;

			// PropertyMetadata arguments are positional: the serialized name, a display name, a
			// run of Boolean flags, and a trailing null. The flags are unnamed here, so any edit
			// must be checked against the constructor's parameter order. Name and Description
			// differ in several flag positions even though both carry an empty string in the
			// fourth slot.
			NamePropertyMetadata = new PropertyMetadata("Name", "Name", true, string.Empty, false, false, false, false, false, true, true, false, false, false, false, true, false, false, null);
			DescriptionPropertyMetadata = new PropertyMetadata("Description", "Description", true, string.Empty, true, false, false, false, true, false, false, false, false, false, false, false, false, false, null);
			// Image's metadata display name is "Icon", not "Image", and its descriptor below uses
			// "Icon" as its display text too.
			ImagePropertyMetadata = new PropertyMetadata("Image", "Icon", false, string.Empty, false, false, false, false, true, false, false, false, false, false, false, false, false, false, null);
			HiddenPropertyMetadata = new PropertyMetadata("Hidden", "Hidden", true, string.Empty, false, false, false, false, false, false, true, false, false, false, false, false, false, true, null);
			// HasScreenDestination, FullSignatureHash and CompatibilitySignatureHash pass an empty
			// string as the second argument, while every other property repeats its own name
			// there.
			HasScreenDestinationPropertyMetadata = new PropertyMetadata("HasScreenDestination", "", false, string.Empty, true, false, false, false, false, true, false, true, false, false, false, false, false, true, null);
			// CreatedBy, LastModifiedBy, LastModifiedDate, LastMergedBy and LastMergedDate share
			// the same flag pattern, except that CreatedBy has false in the third position where
			// the other four have true.
			CreatedByPropertyMetadata = new PropertyMetadata("CreatedBy", "CreatedBy", false, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
			LastModifiedByPropertyMetadata = new PropertyMetadata("LastModifiedBy", "LastModifiedBy", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
			LastModifiedDatePropertyMetadata = new PropertyMetadata("LastModifiedDate", "LastModifiedDate", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
			LastMergedByPropertyMetadata = new PropertyMetadata("LastMergedBy", "LastMergedBy", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
			LastMergedDatePropertyMetadata = new PropertyMetadata("LastMergedDate", "LastMergedDate", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
			// OriginalKey sets true in the fifth position, as Description and HasScreenDestination
			// do. That matches none of the audit-field pattern above.
			OriginalKeyPropertyMetadata = new PropertyMetadata("OriginalKey", "OriginalKey", true, string.Empty, true, false, false, false, false, false, false, true, false, false, false, false, false, true, null);
			OriginalNamePropertyMetadata = new PropertyMetadata("OriginalName", "OriginalName", true, string.Empty, false, false, false, false, false, false, false, false, false, false, false, true, false, false, null);
			// The two hash properties have identical metadata apart from their names.
			FullSignatureHashPropertyMetadata = new PropertyMetadata("FullSignatureHash", "", false, string.Empty, false, false, false, false, false, false, true, false, false, false, false, false, false, true, null);
			CompatibilitySignatureHashPropertyMetadata = new PropertyMetadata("CompatibilitySignatureHash", "", false, string.Empty, false, false, false, false, false, false, true, false, false, false, false, false, false, true, null);

			// The collection field accessors are defined here, after the scalar metadata, but are
			// still part of the same one-time initialization. Each accessor exposes the collection
			// object itself, so a caller that gets it can change its contents without calling the
			// setter.
			_inputParametersGetter = obj => obj._inputParameters;
			_inputParametersSetter = (obj, val) => obj._inputParameters = val;
			_styleSheetGetter = obj => obj._styleSheet;
			_styleSheetSetter = (obj, val) => obj._styleSheet = val;
			_referenceWidgetsGetter = obj => obj._referenceWidgets;
			_referenceWidgetsSetter = (obj, val) => obj._referenceWidgets = val;
			_javaScriptGetter = obj => obj._javaScript;
			_javaScriptSetter = (obj, val) => obj._javaScript = val;
			_onRenderJavascriptGetter = obj => obj._onRenderJavascript;
			_onRenderJavascriptSetter = (obj, val) => obj._onRenderJavascript = val;
			_customEventsGetter = obj => obj._customEvents;
			_customEventsSetter = (obj, val) => obj._customEvents = val;

			// InputParameters and JavaScript pass a name as the second argument, while the other
			// four collections pass null there. The type argument names the Kind type for the
			// collection's element, and the string argument is "All" for most collections but
			// "Interface" for StyleSheet and JavaScript.
			InputParametersCollectionMetadata = new CollectionMetadata(CollectionIndex.InputParameters, "InputParameters", false, false, true, false, true, true, false, null, "All", false, typeof(Variables.ReferenceSerializableInputParameter.Kind), false, false, false, true, false, true, false, false, false, false);
			// StyleSheet holds a single ReferenceWebStyleSheet rather than a sequence, yet it is
			// still described through CollectionMetadata like the true collections.
			StyleSheetCollectionMetadata = new CollectionMetadata(CollectionIndex.StyleSheet, null, false, false, true, true, false, false, false, null, "Interface", false, typeof(ReferenceWebStyleSheet.Kind), false, false, false, false, false, false, false, false, false, false);
			// ReferenceWidgets takes the abstract top-level widget kind, so one metadata record
			// covers every concrete reference widget type stored in the sequence.
			ReferenceWidgetsCollectionMetadata = new CollectionMetadata(CollectionIndex.ReferenceWidgets, null, false, false, true, false, false, true, false, null, "All", false, typeof(NRWebWidgets.AbstractReferenceTopLevelWidgetKind), false, true, false, false, false, false, false, false, false, false);
			JavaScriptCollectionMetadata = new CollectionMetadata(CollectionIndex.JavaScript, "JavaScript", false, false, true, true, false, true, false, null, "Interface", false, typeof(JavaScript.Kind), false, true, false, false, false, false, false, false, false, false);
			OnRenderJavascriptCollectionMetadata = new CollectionMetadata(CollectionIndex.OnRenderJavascript, null, false, false, true, true, false, true, false, null, "All", false, typeof(RichJavaScript.Kind), false, true, false, false, false, false, false, false, false, false);
			// CustomEvents is the only one of the six whose field is an ISSCollection rather than
			// an ISSSequence. It shares the InputParameters flag pattern in its later positions
			// but differs in its first few.
			CustomEventsCollectionMetadata = new CollectionMetadata(CollectionIndex.CustomEvents, null, false, false, false, false, true, true, false, null, "All", false, typeof(ReferenceWebBlockCustomEvent.Kind), false, false, false, true, false, true, false, false, false, false);

			// Property-level accessors for the descriptors. Unlike the field delegates above,
			// these go through the public properties, so any logic in those getters and setters
			// runs when the descriptors are used. They are locals because they are needed only to
			// build the descriptors.
			Func<ReferenceWebBlock, string> getName = obj => obj.Name;
			// The name is written through SetName instead of a property setter. Every other
			// descriptor setter below assigns the public property directly.
			Action<ReferenceWebBlock, string> setName = (obj, val) => obj.SetName(val);
			Func<ReferenceWebBlock, string> getDescription = obj => obj.Description;
			Action<ReferenceWebBlock, string> setDescription = (obj, val) => obj.Description = val;
			Func<ReferenceWebBlock, byte[]> getImage = obj => obj.Image;
			Action<ReferenceWebBlock, byte[]> setImage = (obj, val) => obj.Image = val;
			Func<ReferenceWebBlock, bool> getHidden = obj => obj.Hidden;
			Action<ReferenceWebBlock, bool> setHidden = (obj, val) => obj.Hidden = val;
			Func<ReferenceWebBlock, bool> getHasScreenDestination = obj => obj.HasScreenDestination;
			Action<ReferenceWebBlock, bool> setHasScreenDestination = (obj, val) => obj.HasScreenDestination = val;
			Func<ReferenceWebBlock, string> getCreatedBy = obj => obj.CreatedBy;
			Action<ReferenceWebBlock, string> setCreatedBy = (obj, val) => obj.CreatedBy = val;
			Func<ReferenceWebBlock, string> getLastModifiedBy = obj => obj.LastModifiedBy;
			Action<ReferenceWebBlock, string> setLastModifiedBy = (obj, val) => obj.LastModifiedBy = val;
			Func<ReferenceWebBlock, DateTime> getLastModifiedDate = obj => obj.LastModifiedDate;
			Action<ReferenceWebBlock, DateTime> setLastModifiedDate = (obj, val) => obj.LastModifiedDate = val;
			Func<ReferenceWebBlock, string> getLastMergedBy = obj => obj.LastMergedBy;
			Action<ReferenceWebBlock, string> setLastMergedBy = (obj, val) => obj.LastMergedBy = val;
			Func<ReferenceWebBlock, DateTime> getLastMergedDate = obj => obj.LastMergedDate;
			Action<ReferenceWebBlock, DateTime> setLastMergedDate = (obj, val) => obj.LastMergedDate = val;
			// OriginalKey's accessors work on ObjectKey, which the descriptor below uses as a
			// generic PropertyDescriptor type parameter rather than a specialized descriptor
			// class.
			Func<ReferenceWebBlock, ObjectKey> getOriginalKey = obj => obj.OriginalKey;
			Action<ReferenceWebBlock, ObjectKey> setOriginalKey = (obj, val) => obj.OriginalKey = val;
			Func<ReferenceWebBlock, string> getOriginalName = obj => obj.OriginalName;
			Action<ReferenceWebBlock, string> setOriginalName = (obj, val) => obj.OriginalName = val;
			// The hash accessors work on Guid values and feed generic descriptors, just as
			// OriginalKey does.
			Func<ReferenceWebBlock, Guid> getFullSignatureHash = obj => obj.FullSignatureHash;
			Action<ReferenceWebBlock, Guid> setFullSignatureHash = (obj, val) => obj.FullSignatureHash = val;
			Func<ReferenceWebBlock, Guid> getCompatibilitySignatureHash = obj => obj.CompatibilitySignatureHash;
			Action<ReferenceWebBlock, Guid> setCompatibilitySignatureHash = (obj, val) => obj.CompatibilitySignatureHash = val;

			// Each descriptor takes a PropertyDescriptorInfo (property type, internal name,
			// display text, two optional strings, a run of flags, a per-object lambda and a
			// trailing null), then a metadata lambda, then the getter and setter. The metadata
			// lambda ignores its argument and returns the shared static record, so every instance
			// reports the same metadata object.
			NamePropertyDescriptor = new NamePropertyDescriptor<ReferenceWebBlock>(
				new PropertyDescriptorInfo(PropertyType.Name, "Name", "Name", null, null, false, false, false, true, true, false, false, obj => null, null),
				o => NamePropertyMetadata, getName, setName);
			// Description differs from Name in the PropertyDescriptorInfo flags: it sets true in
			// the slot just after the two flags Name sets.
			DescriptionPropertyDescriptor = new DescriptionPropertyDescriptor<ReferenceWebBlock>(
				new PropertyDescriptorInfo(PropertyType.Description, "Description", "Description", null, null, false, false, false, true, true, true, false, obj => null, null),
				o => DescriptionPropertyMetadata, getDescription, setDescription);
			// Image is the only descriptor that passes a fifth PropertyDescriptorInfo argument,
			// "Advanced". It also gets two extra constructor strings, "Default Icon" and "Custom
			// Icon", for the icon descriptor.
			ImagePropertyDescriptor = new IconPropertyDescriptor<ReferenceWebBlock>(
				new PropertyDescriptorInfo(PropertyType.Icon, "Image", "Icon", null, "Advanced", false, false, false, true, false, false, false, obj => null, null),
				o => ImagePropertyMetadata, getImage, setImage, "Default Icon", "Custom Icon");
			// For the Boolean descriptors, the per-object lambda returns false instead of null, to
			// match the bool value type. Hidden sets none of the flags that HasScreenDestination
			// sets.
			HiddenPropertyDescriptor = new BooleanPropertyDescriptor<ReferenceWebBlock>(
				new PropertyDescriptorInfo(PropertyType.Boolean, "Hidden", "Hidden", null, null, false, false, false, false, false, false, false, obj => false, null),
				o => HiddenPropertyMetadata, getHidden, setHidden);
			// HasScreenDestination gets a spaced display text here, although its metadata display
			// name above is empty.
			HasScreenDestinationPropertyDescriptor = new BooleanPropertyDescriptor<ReferenceWebBlock>(
				new PropertyDescriptorInfo(PropertyType.Boolean, "HasScreenDestination", "Has Screen Destination", null, null, false, false, false, true, false, false, false, obj => false, null),
				o => HasScreenDestinationPropertyMetadata, getHasScreenDestination, setHasScreenDestination);
			// String descriptors take an extra trailing false argument after the setter.
			// CreatedBy, LastModifiedBy and LastMergedBy pass it, and so does OriginalName.
			CreatedByPropertyDescriptor = new StringPropertyDescriptor<ReferenceWebBlock>(
				new PropertyDescriptorInfo(PropertyType.CreatedBy, "CreatedBy", "Created By", null, null, false, false, false, false, false, true, false, obj => null, null),
				o => CreatedByPropertyMetadata, getCreatedBy, setCreatedBy, false);
			LastModifiedByPropertyDescriptor = new StringPropertyDescriptor<ReferenceWebBlock>(
				new PropertyDescriptorInfo(PropertyType.LastModifiedBy, "LastModifiedBy", "Last Modified By", null, null, false, false, false, false, false, true, false, obj => null, null),
				o => LastModifiedByPropertyMetadata, getLastModifiedBy, setLastModifiedBy, false);
			// DateTime descriptors return default(DateTime) from the per-object lambda, because
			// DateTime is a value type and cannot be null.
			LastModifiedDatePropertyDescriptor = new DateTimePropertyDescriptor<ReferenceWebBlock>(
				new PropertyDescriptorInfo(PropertyType.LastModifiedDate, "LastModifiedDate", "Last Modified Date", null, null, false, false, false, false, false, true, false, obj => default(DateTime), null),
				o => LastModifiedDatePropertyMetadata, getLastModifiedDate, setLastModifiedDate);
			LastMergedByPropertyDescriptor = new StringPropertyDescriptor<ReferenceWebBlock>(
				new PropertyDescriptorInfo(PropertyType.LastMergedBy, "LastMergedBy", "Last Merged By", null, null, false, false, false, false, false, true, false, obj => null, null),
				o => LastMergedByPropertyMetadata, getLastMergedBy, setLastMergedBy, false);
			LastMergedDatePropertyDescriptor = new DateTimePropertyDescriptor<ReferenceWebBlock>(
				new PropertyDescriptorInfo(PropertyType.LastMergedDate, "LastMergedDate", "Last Merged Date", null, null, false, false, false, false, false, true, false, obj => default(DateTime), null),
				o => LastMergedDatePropertyMetadata, getLastMergedDate, setLastMergedDate);
			// OriginalKey uses the generic descriptor with PropertyType.Key. Its flags are all
			// false, and its per-object lambda returns null for the ObjectKey reference.
			OriginalKeyPropertyDescriptor = new PropertyDescriptor<ReferenceWebBlock, ObjectKey>(
				new PropertyDescriptorInfo(PropertyType.Key, "OriginalKey", "OriginalKey", null, null, false, false, false, false, false, false, false, obj => null, null),
				o => OriginalKeyPropertyMetadata, getOriginalKey, setOriginalKey);
			// OriginalName sets the same two flag positions as Name. Its display text is spaced,
			// although its metadata display name is "OriginalName".
			OriginalNamePropertyDescriptor = new StringPropertyDescriptor<ReferenceWebBlock>(
				new PropertyDescriptorInfo(PropertyType.OriginalName, "OriginalName", "Original Name", null, null, false, false, false, true, true, false, false, obj => null, null),
				o => OriginalNamePropertyMetadata, getOriginalName, setOriginalName, false);
			// The two hash descriptors use PropertyType.Guid, all-false flags and a default(Guid)
			// per-object lambda. Their display text repeats the unspaced internal name.
			FullSignatureHashPropertyDescriptor = new PropertyDescriptor<ReferenceWebBlock, Guid>(
				new PropertyDescriptorInfo(PropertyType.Guid, "FullSignatureHash", "FullSignatureHash", null, null, false, false, false, false, false, false, false, obj => default(Guid), null),
				o => FullSignatureHashPropertyMetadata, getFullSignatureHash, setFullSignatureHash);
			// CompatibilitySignatureHash is built last. Once it is assigned, every static readonly
			// field declared above holds a value.
			CompatibilitySignatureHashPropertyDescriptor = new PropertyDescriptor<ReferenceWebBlock, Guid>(
				new PropertyDescriptorInfo(PropertyType.Guid, "CompatibilitySignatureHash", "CompatibilitySignatureHash", null, null, false, false, false, false, false, false, false, obj => default(Guid), null),
				o => CompatibilitySignatureHashPropertyMetadata, getCompatibilitySignatureHash, setCompatibilitySignatureHash);
		}
		#pragma warning restore CA1044
	}
#nullable disable
}
