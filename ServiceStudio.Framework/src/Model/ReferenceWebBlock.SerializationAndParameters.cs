/*
 * Builds, persists and restores a reference web block. Each of the three constructors first sets
 * every collection field to an empty sequence or collection. The undo constructor then reads the
 * fields back in exactly the order that Serialize writes them, and Serialize appends parent names
 * only when a compilation interface hash is being computed. XML persistence is split into matching
 * load and save pairs for attributes, binary elements and child collections, each gated by
 * property metadata. Explicit interface members expose the input parameters and custom events as
 * parameter lists, and adding a parameter through them always throws.
 */
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.Model.Plugins;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Web;
using BridaNia.MetaModel;
using BridaNia.RuntimeCommon;
using ServiceStudio.Import;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model;
using System.Collections;
using BridaNia.Internal.Db;
using ServiceStudio.WeakReferences;
using ServiceStudio.PluginAPI.DragDrop;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System;
using static ServiceStudio.Model.WebWidgets;
using BridaNia.ObjectKeys;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI;
using JetBrains.Annotations;
using ServiceStudio.Common;
using IInputParameter = global::ServiceStudio.Model.Interfaces.IInputParameter;
using IObject = ServiceStudio.Model.Interfaces.IObject;

namespace ServiceStudio.Model
{
    public sealed partial class ReferenceWebBlock : AbstractReferenceWebBlock, BridaNia.Model.IFlowNodeSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.UI.IBlockSignature, BridaNia.Model.UI.IUIFlowNodeSignature, BridaNia.Model.UI.Web.IWebBlockSignature, BridaNia.Model.UI.Web.IWebFlowNodeSignature, ServiceStudio.Model.Interfaces.IServerScreenFlowNode, ServiceStudio.Model.Interfaces.IScreenFlowNode, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.Model.Interfaces.ITopLevelReferenceElement, ServiceStudio.Model.Interfaces.IUserVisibleReferenceElement, ServiceStudio.Model.Interfaces.IReferenceElement, ServiceStudio.Model.Interfaces.ISignatureVisibleReferenceElement, ServiceStudio.Model.Interfaces.IObjectWithWritableOriginalName, ServiceStudio.Model.Interfaces.IObjectWithOriginalName, ServiceStudio.Model.Interfaces.IReadOnlyObjectWithMutableName, ServiceStudio.Model.Interfaces.IObjectWithWritableName, ServiceStudio.Model.Interfaces.IObjectWithDescription, ServiceStudio.Model.Interfaces.IObjectWithChangeTracking, ServiceStudio.Model.Interfaces.IServerWebBlock, ServiceStudio.Model.Interfaces.IServerPlaceholdersProvider, ServiceStudio.Model.Interfaces.IReferedByName, ServiceStudio.Model.Interfaces.IWebBlock, ServiceStudio.Model.Interfaces.IInputParametersProvider, ServiceStudio.Model.Interfaces.IPlaceholdersProvider, ServiceStudio.Model.Interfaces.IWebWidgetOwner, ServiceStudio.Model.Interfaces.IWidgetOwner, ServiceStudio.Model.Interfaces.ITopLevelWidgetParent, ServiceStudio.Model.Interfaces.IContentObject, ServiceStudio.Model.Interfaces.IObjectWithWebStyleSheet, ServiceStudio.Model.Interfaces.ITopLevelWebWidgetParent, ServiceStudio.Model.Interfaces.INodeWithFlowInNameUsedInReference, ServiceStudio.Model.Interfaces.IReferenceParametersProvider, ServiceStudio.Model.Interfaces.IObjectWithSizeProperties, ServiceStudio.Model.Interfaces.ICustomEventsProvider, ServiceStudio.Model.Interfaces.IBreakpointable, ServiceStudio.Model.Interfaces.IObjectWithCustomizableIcon, ServiceStudio.Model.Interfaces.IReferenceWebBlock, IArgumentParametersProvider<ICustomEvent>
    {
        // Converts the web flow parent to the typed parent interface and hands off to the main
        // constructor. All initialization, locking included, happens there.
        public ReferenceWebBlock(ReferenceWebFlow parent, string name, ObjectKey originalKey)
            : this((IParent<ReferenceWebBlock>) parent, name, originalKey)
        {
        }

        // The base setup runs before the RichJavaScript object is created. That object receives
        // this block as its argument and is not assigned to anything here, so whatever it does
        // with the block happens inside its constructor.
        public override void OnAfterInit()
        {
            base.OnAfterInit();
            new RichJavaScript(this);
        }

        // Sets the collections to empty before taking the write lock, so SetName and OnAfterInit
        // never see a null collection. The lock covers naming, the original key and OnAfterInit.
        // The finally block releases the lock even if one of those calls throws.
        public ReferenceWebBlock(ServiceStudio.Model.Interfaces.IParent<ReferenceWebBlock> parent, string name, BridaNia.ObjectKeys.ObjectKey originalKey) : base(parent.AsAbstractObject)
        {
            _inputParameters = Collections.EmptySequence<Variables.ReferenceSerializableInputParameter>();
            _referenceParameters = Collections.EmptySequence<Variables.ReferenceReferenceParameter>();
            _customRuntimeProperties = Collections.EmptyCollection<Variables.ReferenceCustomRuntimeProperty>();
            _referenceWidgets = Collections.EmptySequence<WebWidgets.AbstractReferenceTopLevelWidget>();
            _customEvents = Collections.EmptyCollection<ReferenceWebBlockCustomEvent>();
            EnterWriteLock();
            try
            {
                SetName(name);
                OriginalKey = originalKey;
                OnAfterInit();
            }
            finally
            {
                ExitWriteLock();
            }
        }

        // Creates a block from a key alone. It sets the empty collections and an empty icon, but
        // sets no name or original key and does not run OnAfterInit.
        private ReferenceWebBlock(ObjectKey key) : base(key)
        {
            _inputParameters = Collections.EmptySequence<Variables.ReferenceSerializableInputParameter>();
            _referenceParameters = Collections.EmptySequence<Variables.ReferenceReferenceParameter>();
            _customRuntimeProperties = Collections.EmptyCollection<Variables.ReferenceCustomRuntimeProperty>();
            _referenceWidgets = Collections.EmptySequence<WebWidgets.AbstractReferenceTopLevelWidget>();
            _customEvents = Collections.EmptyCollection<ReferenceWebBlockCustomEvent>();
            icon = Icon.Empty;
        }

        // Rebuilds a block from an undo stream after the base part has read its own data. The
        // empty defaults are set first so that any collection the stream returns as null can be
        // replaced. OnAfterInit is not called here, because the on-render script object is read
        // from the stream at the end.
        public ReferenceWebBlock(IUndoDeserializer reader) : base(reader)
        {
            _inputParameters = Collections.EmptySequence<Variables.ReferenceSerializableInputParameter>();
            _referenceParameters = Collections.EmptySequence<Variables.ReferenceReferenceParameter>();
            _customRuntimeProperties = Collections.EmptyCollection<Variables.ReferenceCustomRuntimeProperty>();
            _referenceWidgets = Collections.EmptySequence<WebWidgets.AbstractReferenceTopLevelWidget>();
            _customEvents = Collections.EmptyCollection<ReferenceWebBlockCustomEvent>();
            icon = Icon.Empty;

            // These reads must stay in the same order as the writes in Serialize. If one is moved
            // or dropped, every later field reads another field's bytes.
            reader.Read(out _name);
            reader.Read(out _description);
            reader.Read(out _cache);
            reader.Read(out _hasValidationBehavior);
            reader.Read(out _image);
            reader.Read(out _callsNotifyWidget);
            reader.Read(out _containsInvalidEmailWidgets);
            reader.Read(out _hidden);
            reader.Read(out _isNotAjaxSelfRefreshable);
            reader.Read(out _includeRuntimeJavascript);
            reader.Read(out _createdBy);
            reader.Read(out _lastModifiedBy);
            reader.Read(out _lastModifiedDate);
            reader.Read(out _lastMergedBy);
            reader.Read(out _lastMergedDate);
            reader.Read(out _originalKey);
            reader.Read(out _originalName);
            reader.Read(out _fullSignatureHash);
            reader.Read(out _compatibilitySignatureHash);
            // A null collection from the stream becomes an empty one. This keeps the rule that
            // collection fields are never null, which SaveChildren relies on when it reads Count.
            reader.Read<ISSSequence<Variables.ReferenceSerializableInputParameter>>(out _inputParameters);
            if (_inputParameters == null)
                _inputParameters = Collections.EmptySequence<Variables.ReferenceSerializableInputParameter>();
            reader.Read<ISSSequence<Variables.ReferenceReferenceParameter>>(out _referenceParameters);
            if (_referenceParameters == null)
                _referenceParameters = Collections.EmptySequence<Variables.ReferenceReferenceParameter>();
            reader.Read<ISSCollection<Variables.ReferenceCustomRuntimeProperty>>(out _customRuntimeProperties);
            if (_customRuntimeProperties == null)
                _customRuntimeProperties = Collections.EmptyCollection<Variables.ReferenceCustomRuntimeProperty>();
            // Single child objects such as the valid runtime property, the scripts and the style
            // sheet get no empty default. They stay null if the stream holds null.
            reader.Read<Variables.ReferenceValidRuntimeProperty>(out _validRuntimeProperty);
            reader.Read<JavaScript>(out _javaScript);
            reader.Read<ReferenceWebStyleSheet>(out _styleSheet);
            reader.Read<ISSSequence<WebWidgets.AbstractReferenceTopLevelWidget>>(out _referenceWidgets);
            if (_referenceWidgets == null)
                _referenceWidgets = Collections.EmptySequence<WebWidgets.AbstractReferenceTopLevelWidget>();
            reader.Read<ISSCollection<ReferenceWebBlockCustomEvent>>(out _customEvents);
            if (_customEvents == null)
                _customEvents = Collections.EmptyCollection<ReferenceWebBlockCustomEvent>();
            reader.Read<RichJavaScript>(out _onRenderJavascript);
        }

        // Runs only when the writer is building a compilation interface hash. Parent and
        // grandparent names then become part of the hashed bytes, so two blocks with equal fields
        // under differently named parents produce different input. The grandparent must exist, or
        // Parent.Parent.Name throws.
        private void ExtraSerialize(IBinarySerializer writer)
        {
            if (writer.ForCompilationInterfaceHash)
            {
                writer.Write(Parent.Name);
                writer.Write(Parent.Parent.Name);
            }
        }

        // Writes after the base data, in the same field order that the undo constructor reads.
        // Each value is written only when the writer accepts its metadata. Collections go through
        // their public properties rather than the backing fields.
        public override void Serialize(IBinarySerializer writer)
        {
            base.Serialize(writer);
            if (writer.ShouldSerialize(NamePropertyMetadata))
                writer.Write(_name);
            if (writer.ShouldSerialize(DescriptionPropertyMetadata))
                writer.Write(_description);
            if (writer.ShouldSerialize(CachePropertyMetadata))
                writer.Write(_cache);
            if (writer.ShouldSerialize(HasValidationBehaviorPropertyMetadata))
                writer.Write(_hasValidationBehavior);
            if (writer.ShouldSerialize(ImagePropertyMetadata))
                writer.Write(_image);
            if (writer.ShouldSerialize(CallsNotifyWidgetPropertyMetadata))
                writer.Write(_callsNotifyWidget);
            if (writer.ShouldSerialize(ContainsInvalidEmailWidgetsPropertyMetadata))
                writer.Write(_containsInvalidEmailWidgets);
            if (writer.ShouldSerialize(HiddenPropertyMetadata))
                writer.Write(_hidden);
            if (writer.ShouldSerialize(IsNotAjaxSelfRefreshablePropertyMetadata))
                writer.Write(_isNotAjaxSelfRefreshable);
            if (writer.ShouldSerialize(IncludeRuntimeJavascriptPropertyMetadata))
                writer.Write(_includeRuntimeJavascript);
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
            if (writer.ShouldSerialize(OriginalKeyPropertyMetadata))
                writer.Write(_originalKey);
            if (writer.ShouldSerialize(OriginalNamePropertyMetadata))
                writer.Write(_originalName);
            if (writer.ShouldSerialize(FullSignatureHashPropertyMetadata))
                writer.Write(_fullSignatureHash);
            if (writer.ShouldSerialize(CompatibilitySignatureHashPropertyMetadata))
                writer.Write(_compatibilitySignatureHash);
            if (writer.ShouldSerialize(InputParametersCollectionMetadata))
                writer.Write(InputParameters);
            if (writer.ShouldSerialize(ReferenceParametersCollectionMetadata))
                writer.Write(ReferenceParameters);
            if (writer.ShouldSerialize(CustomRuntimePropertiesCollectionMetadata))
                writer.Write(CustomRuntimeProperties);
            if (writer.ShouldSerialize(ValidRuntimePropertyCollectionMetadata))
                writer.Write(ValidRuntimeProperty);
            if (writer.ShouldSerialize(JavaScriptCollectionMetadata))
                writer.Write(JavaScript);
            if (writer.ShouldSerialize(StyleSheetCollectionMetadata))
                writer.Write(StyleSheet);
            if (writer.ShouldSerialize(ReferenceWidgetsCollectionMetadata))
                writer.Write(ReferenceWidgets);
            if (writer.ShouldSerialize(CustomEventsCollectionMetadata))
                writer.Write(CustomEvents);
            if (writer.ShouldSerialize(OnRenderJavascriptCollectionMetadata))
                writer.Write(OnRenderJavascript);
            // The hash-only extras come last, after every regular field. The undo constructor
            // reads nothing past the on-render script.
            ExtraSerialize(writer);
        }

        // The placeholders string is read under a framework constant key instead of property
        // metadata. ExtraSavePropertyAttributes writes it back under the same key.
        private void ExtraLoadPropertyAttributes(IObjectAttributeReader loader)
        {
            _placeholdersString = loader.GetString(FrameworkConstants.Properties.Placeholders);
        }

        // Loads the plain attributes after the base part. The image is not read here because it is
        // stored as an element, and the original key is not read here because
        // LoadCriticalPropertyAttributes loads it separately.
        public override void LoadPropertyAttributes(IObjectAttributeReader loader)
        {
            base.LoadPropertyAttributes(loader);
            _name = loader.GetString(NamePropertyMetadata);
            _description = loader.GetString(DescriptionPropertyMetadata);
            // The cache value is nullable, so a missing attribute can stay null instead of
            // becoming zero.
            _cache = loader.GetNullableInteger(CachePropertyMetadata);
            _hasValidationBehavior = loader.GetBoolean(HasValidationBehaviorPropertyMetadata);
            _callsNotifyWidget = loader.GetBoolean(CallsNotifyWidgetPropertyMetadata);
            _containsInvalidEmailWidgets = loader.GetBoolean(ContainsInvalidEmailWidgetsPropertyMetadata);
            _hidden = loader.GetBoolean(HiddenPropertyMetadata);
            _isNotAjaxSelfRefreshable = loader.GetBoolean(IsNotAjaxSelfRefreshablePropertyMetadata);
            _includeRuntimeJavascript = loader.GetBoolean(IncludeRuntimeJavascriptPropertyMetadata);
            _createdBy = loader.GetString(CreatedByPropertyMetadata);
            _lastModifiedBy = loader.GetString(LastModifiedByPropertyMetadata);
            _lastModifiedDate = loader.GetDateTime(LastModifiedDatePropertyMetadata);
            _lastMergedBy = loader.GetString(LastMergedByPropertyMetadata);
            _lastMergedDate = loader.GetDateTime(LastMergedDatePropertyMetadata);
            _originalName = loader.GetString(OriginalNamePropertyMetadata);
            _fullSignatureHash = loader.GetGuid(FullSignatureHashPropertyMetadata);
            _compatibilitySignatureHash = loader.GetGuid(CompatibilitySignatureHashPropertyMetadata);
            ExtraLoadPropertyAttributes(loader);
        }

        // The original key comes through the simpler critical reader. It is kept apart from the
        // other attributes loaded in LoadPropertyAttributes.
        public override void LoadCriticalPropertyAttributes(IObjectSimpleAttributeReader loader)
        {
            base.LoadCriticalPropertyAttributes(loader);
            _originalKey = loader.GetKey(OriginalKeyPropertyMetadata);
        }

        // Writes two attributes with no ShouldSave check, so both are added on every save. The
        // second attribute keeps only placeholders for which this widget or an ancestor is ajax
        // refreshed. It takes their names, sorts them, and joins them with a bar, which makes the
        // output independent of enumeration order. For example, placeholders Title, Body and
        // Actions, with only Body and Actions refreshed, give "Actions|Body". Every placeholder
        // must implement IServerPlaceholderWidget, or the cast throws. Only the Placeholders
        // attribute is read back, by ExtraLoadPropertyAttributes.
        private void ExtraSavePropertyAttributes(IXmlSerializer saver)
        {
            saver.AddAttribute(FrameworkConstants.Properties.Placeholders, PlaceholdersString);
            saver.AddAttribute(FrameworkConstants.Properties.AjaxRefreshedPlaceholders, Placeholders.Where((ServiceStudio.Model.Interfaces.IPlaceholderWidget p) => 
                        ((IServerPlaceholderWidget) p).ThisOrAncestorIsAjaxRefreshed).Select((IPlaceholderWidget p) =>         
                            ((IObject) p).AsAbstractObject.Name).OrderBy(n => n).StrCat("|"));
        }

        // Saves the same attribute set that LoadPropertyAttributes and
        // LoadCriticalPropertyAttributes read, each gated by ShouldSave. The framework extras are
        // added last.
        public override void SavePropertyAttributes(IXmlSerializer saver)
        {
            base.SavePropertyAttributes(saver);
            if (saver.ShouldSave(this, NamePropertyMetadata))
                saver.AddAttribute(NamePropertyMetadata, _name);
            if (saver.ShouldSave(this, DescriptionPropertyMetadata))
                saver.AddAttribute(DescriptionPropertyMetadata, _description);
            if (saver.ShouldSave(this, CachePropertyMetadata))
                saver.AddAttribute(CachePropertyMetadata, _cache);
            if (saver.ShouldSave(this, HasValidationBehaviorPropertyMetadata))
                saver.AddAttribute(HasValidationBehaviorPropertyMetadata, _hasValidationBehavior);
            if (saver.ShouldSave(this, CallsNotifyWidgetPropertyMetadata))
                saver.AddAttribute(CallsNotifyWidgetPropertyMetadata, _callsNotifyWidget);
            if (saver.ShouldSave(this, ContainsInvalidEmailWidgetsPropertyMetadata))
                saver.AddAttribute(ContainsInvalidEmailWidgetsPropertyMetadata, _containsInvalidEmailWidgets);
            if (saver.ShouldSave(this, HiddenPropertyMetadata))
                saver.AddAttribute(HiddenPropertyMetadata, _hidden);
            if (saver.ShouldSave(this, IsNotAjaxSelfRefreshablePropertyMetadata))
                saver.AddAttribute(IsNotAjaxSelfRefreshablePropertyMetadata, _isNotAjaxSelfRefreshable);
            if (saver.ShouldSave(this, IncludeRuntimeJavascriptPropertyMetadata))
                saver.AddAttribute(IncludeRuntimeJavascriptPropertyMetadata, _includeRuntimeJavascript);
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
            // The original key is the only attribute saved with the extra true argument. It is
            // loaded on its own through LoadCriticalPropertyAttributes.
            if (saver.ShouldSave(this, OriginalKeyPropertyMetadata))
                saver.AddAttribute(OriginalKeyPropertyMetadata, _originalKey, true);
            if (saver.ShouldSave(this, OriginalNamePropertyMetadata))
                saver.AddAttribute(OriginalNamePropertyMetadata, _originalName);
            if (saver.ShouldSave(this, FullSignatureHashPropertyMetadata))
                saver.AddAttribute(FullSignatureHashPropertyMetadata, _fullSignatureHash);
            if (saver.ShouldSave(this, CompatibilitySignatureHashPropertyMetadata))
                saver.AddAttribute(CompatibilitySignatureHashPropertyMetadata, _compatibilitySignatureHash);
            ExtraSavePropertyAttributes(saver);
        }

        // The image is binary data, so it is kept as a child element instead of an attribute. It
        // pairs with SavePropertyElements.
        public override void LoadPropertyElements(IObjectAttributeReader loader)
        {
            base.LoadPropertyElements(loader);
            _image = loader.GetElementBinary(ImagePropertyMetadata);
        }

        // Writes the image element only when the saver accepts the image metadata. This mirrors
        // the unconditional read in LoadPropertyElements.
        public override void SavePropertyElements(IXmlSerializer saver)
        {
            base.SavePropertyElements(saver);
            if (saver.ShouldSave(this, ImagePropertyMetadata))
                saver.AddElement(ImagePropertyMetadata, _image);
        }

        // Loads each child collection by its collection index, after the base children, when the
        // loader accepts that collection's metadata. The order of these checks matches the order
        // of the saves in SaveChildren.
        protected override void InnerLoadChildren(IXmlDeserializer loader)
        {
            base.InnerLoadChildren(loader);
            if (loader.ShouldLoad(InputParametersCollectionMetadata))
            {
                loader.LoadChildren(this, CollectionIndex.InputParameters);
            }
            if (loader.ShouldLoad(ReferenceParametersCollectionMetadata))
            {
                loader.LoadChildren(this, CollectionIndex.ReferenceParameters);
            }
            if (loader.ShouldLoad(CustomRuntimePropertiesCollectionMetadata))
            {
                loader.LoadChildren(this, CollectionIndex.CustomRuntimeProperties);
            }
            if (loader.ShouldLoad(ValidRuntimePropertyCollectionMetadata))
            {
                loader.LoadChildren(this, CollectionIndex.ValidRuntimeProperty);
            }
            if (loader.ShouldLoad(JavaScriptCollectionMetadata))
            {
                loader.LoadChildren(this, CollectionIndex.JavaScript);
            }
            if (loader.ShouldLoad(StyleSheetCollectionMetadata))
            {
                loader.LoadChildren(this, CollectionIndex.StyleSheet);
            }
            if (loader.ShouldLoad(ReferenceWidgetsCollectionMetadata))
            {
                loader.LoadChildren(this, CollectionIndex.ReferenceWidgets);
            }
            if (loader.ShouldLoad(CustomEventsCollectionMetadata))
            {
                loader.LoadChildren(this, CollectionIndex.CustomEvents);
            }
            if (loader.ShouldLoad(OnRenderJavascriptCollectionMetadata))
            {
                loader.LoadChildren(this, CollectionIndex.OnRenderJavascript);
            }
        }

        // Saves sequences in their stored order. Custom runtime properties and custom events are
        // unordered collections, so they are sorted by original key to make repeated saves give
        // the same output. Single children go through SaveChild instead of SaveChildren with a
        // count.
        public override void SaveChildren(IXmlSerializer saver)
        {
            base.SaveChildren(saver);
            if (saver.ShouldSave(this, InputParametersCollectionMetadata))
            {
                saver.SaveChildren(this, InputParametersCollectionMetadata, InputParameters, InputParameters.Count);
            }
            if (saver.ShouldSave(this, ReferenceParametersCollectionMetadata))
            {
                saver.SaveChildren(this, ReferenceParametersCollectionMetadata, ReferenceParameters, ReferenceParameters.Count);
            }
            if (saver.ShouldSave(this, CustomRuntimePropertiesCollectionMetadata))
            {
                // The count is passed next to the sorted sequence, so the saver does not have to
                // enumerate the ordering to size it.
                saver.SaveChildren(this, CustomRuntimePropertiesCollectionMetadata, CustomRuntimeProperties.OrderBy(o => o.OriginalKey), CustomRuntimeProperties.Count);
            }
            if (saver.ShouldSave(this, ValidRuntimePropertyCollectionMetadata))
            {
                saver.SaveChild(this, ValidRuntimePropertyCollectionMetadata, ValidRuntimeProperty);
            }
            if (saver.ShouldSave(this, JavaScriptCollectionMetadata))
            {
                saver.SaveChild(this, JavaScriptCollectionMetadata, JavaScript);
            }
            if (saver.ShouldSave(this, StyleSheetCollectionMetadata))
            {
                saver.SaveChild(this, StyleSheetCollectionMetadata, StyleSheet);
            }
            if (saver.ShouldSave(this, ReferenceWidgetsCollectionMetadata))
            {
                saver.SaveChildren(this, ReferenceWidgetsCollectionMetadata, ReferenceWidgets, ReferenceWidgets.Count);
            }
            if (saver.ShouldSave(this, CustomEventsCollectionMetadata))
            {
                saver.SaveChildren(this, CustomEventsCollectionMetadata, CustomEvents.OrderBy(o => o.OriginalKey), CustomEvents.Count);
            }
            if (saver.ShouldSave(this, OnRenderJavascriptCollectionMetadata))
            {
                saver.SaveChild(this, OnRenderJavascriptCollectionMetadata, OnRenderJavascript);
            }
        }

        // Presents the stored input parameters as the generic input parameter interface. The cast
        // is lazy, so each element is converted only when the caller enumerates it.
        IEnumerable<IInputParameter> IArgumentParametersProvider<IInputParameter>.Parameters => 
            InputParameters.Cast<IInputParameter>();

        // A read-only block never allows new parameters. Otherwise the block's kind decides
        // whether a serializable input parameter may be imported, and a resolver that always
        // returns null is passed for tag names.
        bool IInputOrReferenceParametersProvider<IInputParameter>.MayAddNewParameter
        {
            get
            {
                if (!IsReadOnly)
                {
                    return this.AbstractObjectKind.AllowImportOf(this, Variables.ReferenceSerializableInputParameter.Kind.Instance, tagName => null);
                }
                return false;
            }
        }

        // Reports the serializable input parameter kind, the same kind that MayAddNewParameter
        // checks for import.
        AbstractObjectKind IInputOrReferenceParametersProvider<IInputParameter>.ParametersKind => 
            Variables.ReferenceSerializableInputParameter.Kind.Instance;

        // Always throws InvalidOperationException, whatever the state of IsReadOnly, so parameters
        // can never be added through this interface.
        IInputParameter IInputOrReferenceParametersProvider<IInputParameter>.AddNewParameter(string name, AbstractType type)
        {
            throw new InvalidOperationException("Cannot add parameters because the object is readonly");
        }

        // Presents the custom events as the argument parameter list for the custom event
        // interface. Each event is cast lazily during enumeration.
        IEnumerable<ICustomEvent> IArgumentParametersProvider<ICustomEvent>.Parameters => 
            CustomEvents.Cast<ICustomEvent>();
    }
}
