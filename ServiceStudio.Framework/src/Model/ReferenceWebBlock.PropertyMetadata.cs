/*
 * Builds, once per type, the static property machinery for ReferenceWebBlock: a metadata object
 * for each property and each child collection, raw field accessor delegates, and one typed
 * descriptor for each scalar property. The field initializers run first, in textual order. They
 * create the metadata objects and the delegates that touch backing fields directly. The static
 * constructor body then creates each descriptor from a PropertyDescriptorInfo, a lambda returning
 * that property's metadata, and a getter/setter pair that goes through the public properties
 * instead of the fields. C# runs the static constructor before any static member is first used, so
 * code outside the type reads the descriptors only after they are assigned.
 */
#region Imports

using ServiceStudio.Properties;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using System;
using System.Drawing;
using EditableObject = ServiceStudio.Model.Interfaces.IObject;
using BridaNia.ObjectKeys;
using BridaNia.Internal.Db;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using BridaNia.MetaModel.Enumerations;
using BridaNia.Model.Internal;
using BridaNia.MetaModel.ModelFeatures;
using System.ComponentModel;

#endregion

namespace ServiceStudio.Model
{
    public sealed partial class ReferenceWebBlock : AbstractReferenceWebBlock, BridaNia.Model.IFlowNodeSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.UI.IBlockSignature, BridaNia.Model.UI.IUIFlowNodeSignature, BridaNia.Model.UI.Web.IWebBlockSignature, BridaNia.Model.UI.Web.IWebFlowNodeSignature, ServiceStudio.Model.Interfaces.IServerScreenFlowNode, ServiceStudio.Model.Interfaces.IScreenFlowNode, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.Model.Interfaces.ITopLevelReferenceElement, ServiceStudio.Model.Interfaces.IUserVisibleReferenceElement, ServiceStudio.Model.Interfaces.IReferenceElement, ServiceStudio.Model.Interfaces.ISignatureVisibleReferenceElement, ServiceStudio.Model.Interfaces.IObjectWithWritableOriginalName, ServiceStudio.Model.Interfaces.IObjectWithOriginalName, ServiceStudio.Model.Interfaces.IReadOnlyObjectWithMutableName, ServiceStudio.Model.Interfaces.IObjectWithWritableName, ServiceStudio.Model.Interfaces.IObjectWithDescription, ServiceStudio.Model.Interfaces.IObjectWithChangeTracking, ServiceStudio.Model.Interfaces.IServerWebBlock, ServiceStudio.Model.Interfaces.IServerPlaceholdersProvider, ServiceStudio.Model.Interfaces.IReferedByName, ServiceStudio.Model.Interfaces.IWebBlock, ServiceStudio.Model.Interfaces.IInputParametersProvider, ServiceStudio.Model.Interfaces.IPlaceholdersProvider, ServiceStudio.Model.Interfaces.IWebWidgetOwner, ServiceStudio.Model.Interfaces.IWidgetOwner, ServiceStudio.Model.Interfaces.ITopLevelWidgetParent, ServiceStudio.Model.Interfaces.IContentObject, ServiceStudio.Model.Interfaces.IObjectWithWebStyleSheet, ServiceStudio.Model.Interfaces.ITopLevelWebWidgetParent, ServiceStudio.Model.Interfaces.INodeWithFlowInNameUsedInReference, ServiceStudio.Model.Interfaces.IReferenceParametersProvider, ServiceStudio.Model.Interfaces.IObjectWithSizeProperties, ServiceStudio.Model.Interfaces.ICustomEventsProvider, ServiceStudio.Model.Interfaces.IBreakpointable, ServiceStudio.Model.Interfaces.IObjectWithCustomizableIcon, ServiceStudio.Model.Interfaces.IReferenceWebBlock
    {
        #region PropertyDescriptors

        // These static descriptors avoid using reflection to set/get properties' values and 
        // should be used instead since they are very efficient.
        public static NamePropertyDescriptor<ReferenceWebBlock> NamePropertyDescriptor;
        // Like the name descriptor above, these fields are public, static and not readonly, and
        // each is assigned in the static constructor below. Any code that can reach the type can
        // replace one, and the change then applies to every block instance at once.
        public static DescriptionPropertyDescriptor<ReferenceWebBlock> DescriptionPropertyDescriptor;
        // Cache is typed int?, so this descriptor carries null as a state separate from zero.
        public static NullableIntegerPropertyDescriptor<ReferenceWebBlock> CachePropertyDescriptor;
        public static BooleanPropertyDescriptor<ReferenceWebBlock> HasValidationBehaviorPropertyDescriptor;
        public static IconPropertyDescriptor<ReferenceWebBlock> ImagePropertyDescriptor;
        public static BooleanPropertyDescriptor<ReferenceWebBlock> CallsNotifyWidgetPropertyDescriptor;
        public static BooleanPropertyDescriptor<ReferenceWebBlock> ContainsInvalidEmailWidgetsPropertyDescriptor;
        public static BooleanPropertyDescriptor<ReferenceWebBlock> HiddenPropertyDescriptor;
        public static BooleanPropertyDescriptor<ReferenceWebBlock> IsNotAjaxSelfRefreshablePropertyDescriptor;
        public static BooleanPropertyDescriptor<ReferenceWebBlock> IncludeRuntimeJavascriptPropertyDescriptor;
        public static StringPropertyDescriptor<ReferenceWebBlock> CreatedByPropertyDescriptor;
        public static StringPropertyDescriptor<ReferenceWebBlock> LastModifiedByPropertyDescriptor;
        public static DateTimePropertyDescriptor<ReferenceWebBlock> LastModifiedDatePropertyDescriptor;
        public static StringPropertyDescriptor<ReferenceWebBlock> LastMergedByPropertyDescriptor;
        public static DateTimePropertyDescriptor<ReferenceWebBlock> LastMergedDatePropertyDescriptor;
        // OriginalKey and the two signature hashes are built from the generic PropertyDescriptor
        // with ObjectKey or Guid as the value type. The name, string, bool, icon and date
        // properties each use a dedicated descriptor class instead.
        public static PropertyDescriptor<ReferenceWebBlock, ObjectKey> OriginalKeyPropertyDescriptor;
        public static StringPropertyDescriptor<ReferenceWebBlock> OriginalNamePropertyDescriptor;
        public static PropertyDescriptor<ReferenceWebBlock, Guid> FullSignatureHashPropertyDescriptor;
        public static PropertyDescriptor<ReferenceWebBlock, Guid> CompatibilitySignatureHashPropertyDescriptor;

        #endregion

        #region PropertyMetadata

        // Each metadata object takes nineteen positional arguments. In order they are the property
        // name via nameof, a second string (a label, an empty string or null), a bool,
        // string.Empty, fourteen more bools and a trailing null. Because the first argument uses
        // nameof, renaming the property updates it, but the second is a literal and keeps its old
        // text.
        public static PropertyMetadata NamePropertyMetadata = new PropertyMetadata(nameof(ReferenceWebBlock.Name), "Name", true, string.Empty, false, false, false, false, false, true, true, false, false, false, false, true, false, false, null);
        // The arguments have no names, so inserting or dropping one bool shifts every later value
        // for this property with no compile error, as long as the count and types still line up.
        public static PropertyMetadata DescriptionPropertyMetadata = new PropertyMetadata(nameof(ReferenceWebBlock.Description), "Description", true, string.Empty, true, false, false, false, true, false, false, false, false, false, false, false, false, false, null);
        // The second argument is an empty string here but null for HasValidationBehavior and
        // IsNotAjaxSelfRefreshable. These are distinct values, so any check on that argument
        // treats them differently.
        public static PropertyMetadata CachePropertyMetadata = new PropertyMetadata(nameof(ReferenceWebBlock.Cache), "", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
        public static PropertyMetadata HasValidationBehaviorPropertyMetadata = new PropertyMetadata(nameof(ReferenceWebBlock.HasValidationBehavior), null, false, string.Empty, true, true, false, true, false, true, false, true, false, false, false, false, false, true, null);
        // Image is stored as a byte array and labelled "Icon". Its flags match the
        // IncludeRuntimeJavascript line except for the last bool before the trailing null.
        public static PropertyMetadata ImagePropertyMetadata = new PropertyMetadata(nameof(ReferenceWebBlock.Image), "Icon", false, string.Empty, false, false, false, false, true, false, false, false, false, false, false, false, false, false, null);
        // CallsNotifyWidget and ContainsInvalidEmailWidgets differ only in the fifth and sixth
        // bools after string.Empty, which are swapped between the two lines. Check both positions
        // when copying either line for a new property.
        public static PropertyMetadata CallsNotifyWidgetPropertyMetadata = new PropertyMetadata(nameof(ReferenceWebBlock.CallsNotifyWidget), "", false, string.Empty, true, false, false, false, true, false, false, false, false, false, false, false, false, true, null);
        public static PropertyMetadata ContainsInvalidEmailWidgetsPropertyMetadata = new PropertyMetadata(nameof(ReferenceWebBlock.ContainsInvalidEmailWidgets), "", false, string.Empty, true, false, false, false, false, true, false, false, false, false, false, false, false, true, null);
        public static PropertyMetadata HiddenPropertyMetadata = new PropertyMetadata(nameof(ReferenceWebBlock.Hidden), "Hidden", true, string.Empty, false, false, false, false, false, false, true, false, false, false, false, false, false, true, null);
        // Identical to the ContainsInvalidEmailWidgets metadata except that the second argument is
        // null rather than an empty string.
        public static PropertyMetadata IsNotAjaxSelfRefreshablePropertyMetadata = new PropertyMetadata(nameof(ReferenceWebBlock.IsNotAjaxSelfRefreshable), null, false, string.Empty, true, false, false, false, false, true, false, false, false, false, false, false, false, true, null);
        public static PropertyMetadata IncludeRuntimeJavascriptPropertyMetadata = new PropertyMetadata(nameof(ReferenceWebBlock.IncludeRuntimeJavascript), "IncludeRuntimeJavascript", false, string.Empty, false, false, false, false, true, false, false, false, false, false, false, false, false, true, null);
        // CreatedBy differs from the four audit entries that follow only in its third argument.
        // That argument is false here and true for LastModifiedBy, LastModifiedDate, LastMergedBy
        // and LastMergedDate.
        public static PropertyMetadata CreatedByPropertyMetadata = new PropertyMetadata(nameof(ReferenceWebBlock.CreatedBy), "CreatedBy", false, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
        public static PropertyMetadata LastModifiedByPropertyMetadata = new PropertyMetadata(nameof(ReferenceWebBlock.LastModifiedBy), "LastModifiedBy", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
        public static PropertyMetadata LastModifiedDatePropertyMetadata = new PropertyMetadata(nameof(ReferenceWebBlock.LastModifiedDate), "LastModifiedDate", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
        public static PropertyMetadata LastMergedByPropertyMetadata = new PropertyMetadata(nameof(ReferenceWebBlock.LastMergedBy), "LastMergedBy", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
        public static PropertyMetadata LastMergedDatePropertyMetadata = new PropertyMetadata(nameof(ReferenceWebBlock.LastMergedDate), "LastMergedDate", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
        // OriginalKey and OriginalName repeat their property name as the second argument, whereas
        // the two hash entries below pass an empty string there.
        public static PropertyMetadata OriginalKeyPropertyMetadata = new PropertyMetadata(nameof(ReferenceWebBlock.OriginalKey), "OriginalKey", true, string.Empty, true, false, false, false, false, false, false, true, false, false, false, false, false, true, null);
        public static PropertyMetadata OriginalNamePropertyMetadata = new PropertyMetadata(nameof(ReferenceWebBlock.OriginalName), "OriginalName", true, string.Empty, false, false, false, false, false, false, false, true, false, false, false, true, false, false, null);
        // The two signature hash entries are identical apart from the nameof argument. The
        // metadata values therefore do not tell them apart; only the object reference and the name
        // do.
        public static PropertyMetadata FullSignatureHashPropertyMetadata = new PropertyMetadata(nameof(ReferenceWebBlock.FullSignatureHash), "", false, string.Empty, false, false, false, false, false, false, true, false, false, false, false, false, false, true, null);
        public static PropertyMetadata CompatibilitySignatureHashPropertyMetadata = new PropertyMetadata(nameof(ReferenceWebBlock.CompatibilitySignatureHash), "", false, string.Empty, false, false, false, false, false, false, true, false, false, false, false, false, false, true, null);

        #endregion // PropertyMetadata

        #region Static constructor

        #region Field getters/setters

        // These delegates read and write the private backing fields directly. The descriptors
        // built in the static constructor go through the public properties and SetName instead, so
        // a value written here skips whatever those members do on change.
        private static Func<ReferenceWebBlock, string> _nameGetter = obj => obj._name;
        // Every setter in this block is a plain assignment with no null or range check. Null
        // strings, a null byte array, a null key and null container references are all stored
        // exactly as given.
        private static Action<ReferenceWebBlock, string> _nameSetter = (obj, val) => obj._name = val;
        private static Func<ReferenceWebBlock, string> _descriptionGetter = obj => obj._description;
        private static Action<ReferenceWebBlock, string> _descriptionSetter = (obj, val) => obj._description = val;
        // A null cache value is stored as null, separately from 0. The descriptor's default lambda
        // for Cache also returns null.
        private static Func<ReferenceWebBlock, int?> _cacheGetter = obj => obj._cache;
        private static Action<ReferenceWebBlock, int?> _cacheSetter = (obj, val) => obj._cache = val;
        private static Func<ReferenceWebBlock, bool> _hasValidationBehaviorGetter = obj => obj._hasValidationBehavior;
        private static Action<ReferenceWebBlock, bool> _hasValidationBehaviorSetter = (obj, val) => obj._hasValidationBehavior = val;
        // The getter returns the stored array itself, not a copy. Writing into the returned bytes
        // changes the block's image without any setter running.
        private static Func<ReferenceWebBlock, byte[]> _imageGetter = obj => obj._image;
        private static Action<ReferenceWebBlock, byte[]> _imageSetter = (obj, val) => obj._image = val;
        private static Func<ReferenceWebBlock, bool> _callsNotifyWidgetGetter = obj => obj._callsNotifyWidget;
        private static Action<ReferenceWebBlock, bool> _callsNotifyWidgetSetter = (obj, val) => obj._callsNotifyWidget = val;
        private static Func<ReferenceWebBlock, bool> _containsInvalidEmailWidgetsGetter = obj => obj._containsInvalidEmailWidgets;
        private static Action<ReferenceWebBlock, bool> _containsInvalidEmailWidgetsSetter = (obj, val) => obj._containsInvalidEmailWidgets = val;
        private static Func<ReferenceWebBlock, bool> _hiddenGetter = obj => obj._hidden;
        private static Action<ReferenceWebBlock, bool> _hiddenSetter = (obj, val) => obj._hidden = val;
        private static Func<ReferenceWebBlock, bool> _isNotAjaxSelfRefreshableGetter = obj => obj._isNotAjaxSelfRefreshable;
        private static Action<ReferenceWebBlock, bool> _isNotAjaxSelfRefreshableSetter = (obj, val) => obj._isNotAjaxSelfRefreshable = val;
        private static Func<ReferenceWebBlock, bool> _includeRuntimeJavascriptGetter = obj => obj._includeRuntimeJavascript;
        private static Action<ReferenceWebBlock, bool> _includeRuntimeJavascriptSetter = (obj, val) => obj._includeRuntimeJavascript = val;
        private static Func<ReferenceWebBlock, string> _createdByGetter = obj => obj._createdBy;
        private static Action<ReferenceWebBlock, string> _createdBySetter = (obj, val) => obj._createdBy = val;
        private static Func<ReferenceWebBlock, string> _lastModifiedByGetter = obj => obj._lastModifiedBy;
        private static Action<ReferenceWebBlock, string> _lastModifiedBySetter = (obj, val) => obj._lastModifiedBy = val;
        // DateTime is a value type, so an unset field holds default(DateTime). That is the same
        // value the date descriptors produce with new DateTime() as their default.
        private static Func<ReferenceWebBlock, DateTime> _lastModifiedDateGetter = obj => obj._lastModifiedDate;
        private static Action<ReferenceWebBlock, DateTime> _lastModifiedDateSetter = (obj, val) => obj._lastModifiedDate = val;
        private static Func<ReferenceWebBlock, string> _lastMergedByGetter = obj => obj._lastMergedBy;
        private static Action<ReferenceWebBlock, string> _lastMergedBySetter = (obj, val) => obj._lastMergedBy = val;
        private static Func<ReferenceWebBlock, DateTime> _lastMergedDateGetter = obj => obj._lastMergedDate;
        private static Action<ReferenceWebBlock, DateTime> _lastMergedDateSetter = (obj, val) => obj._lastMergedDate = val;
        private static Func<ReferenceWebBlock, ObjectKey> _originalKeyGetter = obj => obj._originalKey;
        private static Action<ReferenceWebBlock, ObjectKey> _originalKeySetter = (obj, val) => obj._originalKey = val;
        private static Func<ReferenceWebBlock, string> _originalNameGetter = obj => obj._originalName;
        private static Action<ReferenceWebBlock, string> _originalNameSetter = (obj, val) => obj._originalName = val;
        // Guid fields can never hold null. An unset hash equals new Guid(), which is also what the
        // hash descriptors report as their default.
        private static Func<ReferenceWebBlock, Guid> _fullSignatureHashGetter = obj => obj._fullSignatureHash;
        private static Action<ReferenceWebBlock, Guid> _fullSignatureHashSetter = (obj, val) => obj._fullSignatureHash = val;
        private static Func<ReferenceWebBlock, Guid> _compatibilitySignatureHashGetter = obj => obj._compatibilitySignatureHash;
        private static Action<ReferenceWebBlock, Guid> _compatibilitySignatureHashSetter = (obj, val) => obj._compatibilitySignatureHash = val;

        // The nine child accessors from here on swap a whole ISSSequence, ISSCollection or single
        // child object. A setter therefore replaces the entire set of children at once rather than
        // adding or removing one. Four of them (ValidRuntimeProperty, JavaScript, StyleSheet and
        // OnRenderJavascript) hold one object rather than a container.
        private static Func<ReferenceWebBlock, ISSSequence<Variables.ReferenceSerializableInputParameter>> _inputParametersGetter = obj => obj._inputParameters;
        private static Action<ReferenceWebBlock, ISSSequence<Variables.ReferenceSerializableInputParameter>> _inputParametersSetter = (obj, val) => obj._inputParameters = val;
        private static Func<ReferenceWebBlock, ISSSequence<Variables.ReferenceReferenceParameter>> _referenceParametersGetter = obj => obj._referenceParameters;
        private static Action<ReferenceWebBlock, ISSSequence<Variables.ReferenceReferenceParameter>> _referenceParametersSetter = (obj, val) => obj._referenceParameters = val;
        private static Func<ReferenceWebBlock, ISSCollection<Variables.ReferenceCustomRuntimeProperty>> _customRuntimePropertiesGetter = obj => obj._customRuntimeProperties;
        private static Action<ReferenceWebBlock, ISSCollection<Variables.ReferenceCustomRuntimeProperty>> _customRuntimePropertiesSetter = (obj, val) => obj._customRuntimeProperties = val;
        private static Func<ReferenceWebBlock, Variables.ReferenceValidRuntimeProperty> _validRuntimePropertyGetter = obj => obj._validRuntimeProperty;
        private static Action<ReferenceWebBlock, Variables.ReferenceValidRuntimeProperty> _validRuntimePropertySetter = (obj, val) => obj._validRuntimeProperty = val;
        private static Func<ReferenceWebBlock, JavaScript> _javaScriptGetter = obj => obj._javaScript;
        private static Action<ReferenceWebBlock, JavaScript> _javaScriptSetter = (obj, val) => obj._javaScript = val;
        private static Func<ReferenceWebBlock, ReferenceWebStyleSheet> _styleSheetGetter = obj => obj._styleSheet;
        private static Action<ReferenceWebBlock, ReferenceWebStyleSheet> _styleSheetSetter = (obj, val) => obj._styleSheet = val;
        private static Func<ReferenceWebBlock, ISSSequence<WebWidgets.AbstractReferenceTopLevelWidget>> _referenceWidgetsGetter = obj => obj._referenceWidgets;
        private static Action<ReferenceWebBlock, ISSSequence<WebWidgets.AbstractReferenceTopLevelWidget>> _referenceWidgetsSetter = (obj, val) => obj._referenceWidgets = val;
        private static Func<ReferenceWebBlock, ISSCollection<ReferenceWebBlockCustomEvent>> _customEventsGetter = obj => obj._customEvents;
        private static Action<ReferenceWebBlock, ISSCollection<ReferenceWebBlockCustomEvent>> _customEventsSetter = (obj, val) => obj._customEvents = val;
        private static Func<ReferenceWebBlock, RichJavaScript> _onRenderJavascriptGetter = obj => obj._onRenderJavascript;
        private static Action<ReferenceWebBlock, RichJavaScript> _onRenderJavascriptSetter = (obj, val) => obj._onRenderJavascript = val;

        #endregion

        #region Collection metadata

        // Each collection metadata ties a CollectionIndex value to a name string or null, the
        // string "All" or "Interface", the Kind type of its items, and positional bools.
        // InputParameters and ReferenceParameters share every bool and the "All" string; they
        // differ only in index, name and item kind.
        public static CollectionMetadata InputParametersCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.InputParameters, "InputParameters", false, false, true, false, true, true, false, null, "All", false, typeof(Variables.ReferenceSerializableInputParameter.Kind), false, false, false, true, false, true, false, false, false, false);
        public static CollectionMetadata ReferenceParametersCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.ReferenceParameters, null, false, false, true, false, true, true, false, null, "All", false, typeof(Variables.ReferenceReferenceParameter.Kind), false, false, false, true, false, true, false, false, false, false);
        // CustomRuntimeProperties and CustomEvents differ in index, name and item kind. Beyond
        // those, the only difference is the first bool after the Kind type, which is true here and
        // false for CustomEvents.
        public static CollectionMetadata CustomRuntimePropertiesCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.CustomRuntimeProperties, "RuntimeProperties", false, false, false, false, true, true, false, null, "All", false, typeof(Variables.ReferenceCustomRuntimeProperty.Kind), true, false, false, true, false, true, false, false, false, false);
        // ValidRuntimeProperty maps to a single child object rather than a container, yet it is
        // described by the same CollectionMetadata type as the sequences and collections.
        public static CollectionMetadata ValidRuntimePropertyCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.ValidRuntimeProperty, null, false, false, true, true, false, false, false, null, "All", false, typeof(Variables.ReferenceValidRuntimeProperty.Kind), true, false, false, true, false, true, false, false, false, false);
        // JavaScript and StyleSheet are the only entries using "Interface" instead of "All". Their
        // argument lists differ in a single bool, the sixth, which is true for JavaScript and
        // false for StyleSheet.
        public static CollectionMetadata JavaScriptCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.JavaScript, null, false, false, true, true, false, true, false, null, "Interface", false, typeof(Model.JavaScript.Kind), false, false, false, false, false, false, false, false, false, false);
        public static CollectionMetadata StyleSheetCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.StyleSheet, null, false, false, true, true, false, false, false, null, "Interface", false, typeof(ReferenceWebStyleSheet.Kind), false, false, false, false, false, false, false, false, false, false);
        // The item type here is AbstractReferenceTopLevelWidgetKind from the WebWidgets namespace,
        // not a nested Kind class as in the other entries. Apart from OnRenderJavascript, this is
        // the only entry with true in the second bool after the type.
        public static CollectionMetadata ReferenceWidgetsCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.ReferenceWidgets, null, false, false, true, false, false, true, false, null, "All", false, typeof(WebWidgets.AbstractReferenceTopLevelWidgetKind), false, true, false, false, false, false, false, false, false, false);
        public static CollectionMetadata CustomEventsCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.CustomEvents, null, false, false, false, false, true, true, false, null, "All", false, typeof(ReferenceWebBlockCustomEvent.Kind), false, false, false, true, false, true, false, false, false, false);
        // OnRenderJavascript repeats the JavaScript entry's leading seven bools. It differs in
        // using "All" in place of "Interface" and true in the second bool after its Kind type.
        public static CollectionMetadata OnRenderJavascriptCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.OnRenderJavascript, null, false, false, true, true, false, true, false, null, "All", false, typeof(RichJavaScript.Kind), false, true, false, false, false, false, false, false, false, false);

        #endregion

        #region Property descriptors

        // The body only assigns the descriptor fields; everything above is a field initializer,
        // which C# runs before this body. Every metadata object therefore exists when the
        // descriptors are created. The metadata lambdas read the static field on each call, so
        // reassigning a public metadata field later changes what the matching descriptor returns.
        static ReferenceWebBlock()
        {
            // Unlike the field-level delegates above, these local getter/setter pairs go through
            // the public properties. Whatever those properties do on change therefore happens when
            // a value is set through a descriptor.
            Func<ReferenceWebBlock, string> nameGetter = obj => obj.Name;
            // Name is the one property written through SetName rather than by assigning the
            // property. A name set through the descriptor follows SetName's path, so keep this
            // lambda in step if that method changes.
            Action<ReferenceWebBlock, string> nameSetter = (obj, val) => obj.SetName(val);
            Func<ReferenceWebBlock, string> descriptionGetter = obj => obj.Description;
            Action<ReferenceWebBlock, string> descriptionSetter = (obj, val) => obj.Description = val;
            Func<ReferenceWebBlock, int?> cacheGetter = obj => obj.Cache;
            Action<ReferenceWebBlock, int?> cacheSetter = (obj, val) => obj.Cache = val;
            Func<ReferenceWebBlock, bool> hasValidationBehaviorGetter = obj => obj.HasValidationBehavior;
            Action<ReferenceWebBlock, bool> hasValidationBehaviorSetter = (obj, val) => obj.HasValidationBehavior = val;
            Func<ReferenceWebBlock, byte[]> imageGetter = obj => obj.Image;
            Action<ReferenceWebBlock, byte[]> imageSetter = (obj, val) => obj.Image = val;
            Func<ReferenceWebBlock, bool> callsNotifyWidgetGetter = obj => obj.CallsNotifyWidget;
            Action<ReferenceWebBlock, bool> callsNotifyWidgetSetter = (obj, val) => obj.CallsNotifyWidget = val;
            Func<ReferenceWebBlock, bool> containsInvalidEmailWidgetsGetter = obj => obj.ContainsInvalidEmailWidgets;
            Action<ReferenceWebBlock, bool> containsInvalidEmailWidgetsSetter = (obj, val) => obj.ContainsInvalidEmailWidgets = val;
            Func<ReferenceWebBlock, bool> hiddenGetter = obj => obj.Hidden;
            Action<ReferenceWebBlock, bool> hiddenSetter = (obj, val) => obj.Hidden = val;
            Func<ReferenceWebBlock, bool> isNotAjaxSelfRefreshableGetter = obj => obj.IsNotAjaxSelfRefreshable;
            Action<ReferenceWebBlock, bool> isNotAjaxSelfRefreshableSetter = (obj, val) => obj.IsNotAjaxSelfRefreshable = val;
            Func<ReferenceWebBlock, bool> includeRuntimeJavascriptGetter = obj => obj.IncludeRuntimeJavascript;
            Action<ReferenceWebBlock, bool> includeRuntimeJavascriptSetter = (obj, val) => obj.IncludeRuntimeJavascript = val;
            Func<ReferenceWebBlock, string> createdByGetter = obj => obj.CreatedBy;
            Action<ReferenceWebBlock, string> createdBySetter = (obj, val) => obj.CreatedBy = val;
            Func<ReferenceWebBlock, string> lastModifiedByGetter = obj => obj.LastModifiedBy;
            Action<ReferenceWebBlock, string> lastModifiedBySetter = (obj, val) => obj.LastModifiedBy = val;
            Func<ReferenceWebBlock, DateTime> lastModifiedDateGetter = obj => obj.LastModifiedDate;
            Action<ReferenceWebBlock, DateTime> lastModifiedDateSetter = (obj, val) => obj.LastModifiedDate = val;
            Func<ReferenceWebBlock, string> lastMergedByGetter = obj => obj.LastMergedBy;
            Action<ReferenceWebBlock, string> lastMergedBySetter = (obj, val) => obj.LastMergedBy = val;
            Func<ReferenceWebBlock, DateTime> lastMergedDateGetter = obj => obj.LastMergedDate;
            Action<ReferenceWebBlock, DateTime> lastMergedDateSetter = (obj, val) => obj.LastMergedDate = val;
            Func<ReferenceWebBlock, ObjectKey> originalKeyGetter = obj => obj.OriginalKey;
            Action<ReferenceWebBlock, ObjectKey> originalKeySetter = (obj, val) => obj.OriginalKey = val;
            Func<ReferenceWebBlock, string> originalNameGetter = obj => obj.OriginalName;
            Action<ReferenceWebBlock, string> originalNameSetter = (obj, val) => obj.OriginalName = val;
            Func<ReferenceWebBlock, Guid> fullSignatureHashGetter = obj => obj.FullSignatureHash;
            Action<ReferenceWebBlock, Guid> fullSignatureHashSetter = (obj, val) => obj.FullSignatureHash = val;
            Func<ReferenceWebBlock, Guid> compatibilitySignatureHashGetter = obj => obj.CompatibilitySignatureHash;
            Action<ReferenceWebBlock, Guid> compatibilitySignatureHashSetter = (obj, val) => obj.CompatibilitySignatureHash = val;

            // Each PropertyDescriptorInfo takes a PropertyType, the property name, a display
            // label, null, a category string or null, seven bools, a default-value lambda and a
            // trailing null. Name and OriginalName pass the same seven bools.
            NamePropertyDescriptor = new NamePropertyDescriptor<ReferenceWebBlock>(new PropertyDescriptorInfo(PropertyType.Name, "Name", "Name", null, null, false, false, false, true, true, false, false, obj => null, null), o => NamePropertyMetadata, nameGetter, nameSetter);
            DescriptionPropertyDescriptor = new DescriptionPropertyDescriptor<ReferenceWebBlock>(new PropertyDescriptorInfo(PropertyType.Description, "Description", "Description", null, null, false, false, false, true, true, true, false, obj => null, null), o => DescriptionPropertyMetadata, descriptionGetter, descriptionSetter);
            // Labels and categories are literals and can differ from the property name. Cache is
            // shown as "Cache in Minutes", and below, CallsNotifyWidget appears as "Has
            // Notification" and ContainsInvalidEmailWidgets as "Has Inputs".
            CachePropertyDescriptor = new NullableIntegerPropertyDescriptor<ReferenceWebBlock>(new PropertyDescriptorInfo(PropertyType.NullableInteger, "Cache", "Cache in Minutes", null, "Advanced", false, false, false, true, true, true, false, obj => null, null), o => CachePropertyMetadata, cacheGetter, cacheSetter);
            // Boolean descriptors use obj => false as the default, matching an unset bool field.
            // HasValidationBehavior, Hidden and IncludeRuntimeJavascript pass all seven bools as
            // false.
            HasValidationBehaviorPropertyDescriptor = new BooleanPropertyDescriptor<ReferenceWebBlock>(new PropertyDescriptorInfo(PropertyType.Boolean, "HasValidationBehavior", "Has Validation Behavior", null, "Advanced", false, false, false, false, false, false, false, obj => false, null), o => HasValidationBehaviorPropertyMetadata, hasValidationBehaviorGetter, hasValidationBehaviorSetter);
            // IconPropertyDescriptor receives two extra strings after the setter, "Default Icon"
            // and "Custom Icon". No other descriptor here takes them.
            ImagePropertyDescriptor = new IconPropertyDescriptor<ReferenceWebBlock>(new PropertyDescriptorInfo(PropertyType.Icon, "Image", "Icon", null, "Advanced", false, false, false, true, false, false, false, obj => null, null), o => ImagePropertyMetadata, imageGetter, imageSetter, "Default Icon", "Custom Icon");
            CallsNotifyWidgetPropertyDescriptor = new BooleanPropertyDescriptor<ReferenceWebBlock>(new PropertyDescriptorInfo(PropertyType.Boolean, "CallsNotifyWidget", "Has Notification", null, "Advanced", false, false, false, true, false, false, false, obj => false, null), o => CallsNotifyWidgetPropertyMetadata, callsNotifyWidgetGetter, callsNotifyWidgetSetter);
            ContainsInvalidEmailWidgetsPropertyDescriptor = new BooleanPropertyDescriptor<ReferenceWebBlock>(new PropertyDescriptorInfo(PropertyType.Boolean, "ContainsInvalidEmailWidgets", "Has Inputs", null, "Advanced", false, false, false, true, false, false, false, obj => false, null), o => ContainsInvalidEmailWidgetsPropertyMetadata, containsInvalidEmailWidgetsGetter, containsInvalidEmailWidgetsSetter);
            HiddenPropertyDescriptor = new BooleanPropertyDescriptor<ReferenceWebBlock>(new PropertyDescriptorInfo(PropertyType.Boolean, "Hidden", "Hidden", null, null, false, false, false, false, false, false, false, obj => false, null), o => HiddenPropertyMetadata, hiddenGetter, hiddenSetter);
            IsNotAjaxSelfRefreshablePropertyDescriptor = new BooleanPropertyDescriptor<ReferenceWebBlock>(new PropertyDescriptorInfo(PropertyType.Boolean, "IsNotAjaxSelfRefreshable", "IsNotAjaxSelfRefreshable", null, null, false, false, false, true, false, false, false, obj => false, null), o => IsNotAjaxSelfRefreshablePropertyMetadata, isNotAjaxSelfRefreshableGetter, isNotAjaxSelfRefreshableSetter);
            // IncludeRuntimeJavascript is the only descriptor placed in the "Design-time"
            // category; the others use "Advanced" or null.
            IncludeRuntimeJavascriptPropertyDescriptor = new BooleanPropertyDescriptor<ReferenceWebBlock>(new PropertyDescriptorInfo(PropertyType.Boolean, "IncludeRuntimeJavascript", "Include Runtime JavaScript", null, "Design-time", false, false, false, false, false, false, false, obj => false, null), o => IncludeRuntimeJavascriptPropertyMetadata, includeRuntimeJavascriptGetter, includeRuntimeJavascriptSetter);
            // The audit string descriptors, like OriginalName, take a trailing false after the
            // setter. The five audit descriptors share one bool pattern in which only the sixth is
            // true.
            CreatedByPropertyDescriptor = new StringPropertyDescriptor<ReferenceWebBlock>(new PropertyDescriptorInfo(PropertyType.CreatedBy, "CreatedBy", "Created By", null, null, false, false, false, false, false, true, false, obj => null, null), o => CreatedByPropertyMetadata, createdByGetter, createdBySetter, false);
            LastModifiedByPropertyDescriptor = new StringPropertyDescriptor<ReferenceWebBlock>(new PropertyDescriptorInfo(PropertyType.LastModifiedBy, "LastModifiedBy", "Last Modified By", null, null, false, false, false, false, false, true, false, obj => null, null), o => LastModifiedByPropertyMetadata, lastModifiedByGetter, lastModifiedBySetter, false);
            // Both date descriptors use new DateTime() as their default, which equals an unset
            // DateTime field.
            LastModifiedDatePropertyDescriptor = new DateTimePropertyDescriptor<ReferenceWebBlock>(new PropertyDescriptorInfo(PropertyType.LastModifiedDate, "LastModifiedDate", "Last Modified Date", null, null, false, false, false, false, false, true, false, obj => new DateTime(), null), o => LastModifiedDatePropertyMetadata, lastModifiedDateGetter, lastModifiedDateSetter);
            LastMergedByPropertyDescriptor = new StringPropertyDescriptor<ReferenceWebBlock>(new PropertyDescriptorInfo(PropertyType.LastMergedBy, "LastMergedBy", "Last Merged By", null, null, false, false, false, false, false, true, false, obj => null, null), o => LastMergedByPropertyMetadata, lastMergedByGetter, lastMergedBySetter, false);
            LastMergedDatePropertyDescriptor = new DateTimePropertyDescriptor<ReferenceWebBlock>(new PropertyDescriptorInfo(PropertyType.LastMergedDate, "LastMergedDate", "Last Merged Date", null, null, false, false, false, false, false, true, false, obj => new DateTime(), null), o => LastMergedDatePropertyMetadata, lastMergedDateGetter, lastMergedDateSetter);
            // OriginalKey is tagged PropertyType.AuditTrailOrigin, its default lambda returns
            // null, and all seven bools are false, as for the two hashes.
            OriginalKeyPropertyDescriptor = new PropertyDescriptor<ReferenceWebBlock, ObjectKey>(new PropertyDescriptorInfo(PropertyType.AuditTrailOrigin, "OriginalKey", "OriginalKey", null, null, false, false, false, false, false, false, false, obj => null, null), o => OriginalKeyPropertyMetadata, originalKeyGetter, originalKeySetter);
            OriginalNamePropertyDescriptor = new StringPropertyDescriptor<ReferenceWebBlock>(new PropertyDescriptorInfo(PropertyType.OriginalName, "OriginalName", "Original Name", null, null, false, false, false, true, true, false, false, obj => null, null), o => OriginalNamePropertyMetadata, originalNameGetter, originalNameSetter, false);
            // Both hash descriptors share PropertyType.SignatureHash, so the type alone does not
            // separate the full hash from the compatibility hash; the name string does.
            FullSignatureHashPropertyDescriptor = new PropertyDescriptor<ReferenceWebBlock, Guid>(new PropertyDescriptorInfo(PropertyType.SignatureHash, "FullSignatureHash", "FullSignatureHash", null, null, false, false, false, false, false, false, false, obj => new Guid(), null), o => FullSignatureHashPropertyMetadata, fullSignatureHashGetter, fullSignatureHashSetter);
            CompatibilitySignatureHashPropertyDescriptor = new PropertyDescriptor<ReferenceWebBlock, Guid>(new PropertyDescriptorInfo(PropertyType.SignatureHash, "CompatibilitySignatureHash", "CompatibilitySignatureHash", null, null, false, false, false, false, false, false, false, obj => new Guid(), null), o => CompatibilitySignatureHashPropertyMetadata, compatibilitySignatureHashGetter, compatibilitySignatureHashSetter);
        }

        #endregion // Property descriptors

        #endregion // Static constructor
    }
}
