/*
 * Connects the Placeholder widget to the BridaNia model interfaces and defines its guarded field
 * setters. The explicit interface members are thin adapters. They cast between the BridaNia and
 * implementation enum types, wrap child collections in SequenceOfModelObjects or filter them with
 * OfType, and rename members, so StyleClasses maps to Style and IsAjaxRefreshed to
 * ThisOrAncestorIsAjaxRefreshed. Each private SetX method follows the same order: normalize the
 * value, return if it equals the stored field, then take the write lock. Under the lock it records
 * the change with Operations.CreateChangeField, assigns the field and raises OnPropertyUpdate,
 * then releases the lock in a finally block. SetName also runs a name-clash step and a
 * before-change callback, and SetWidth first tells the grid layout about the new width.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.RuntimeCommon;
using ServiceStudio.Expressions;
using ServiceStudio.Model.API;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Descriptors.Builtin;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using BridaNia.ObjectKeys;
using BridaNia.Model.Implementation.Enumerations;
using System.Collections;
using static BridaNia.Model.Enumerations.CultureExtensions;

namespace ServiceStudio.Model
{
	public static partial class WebWidgets
	{
	public sealed partial class Placeholder : AbstractTopLevelWidget,
        BridaNia.Model.UI.IWidget,
        BridaNia.Model.IObject,
        BridaNia.Model.IObjectSignature,
        BridaNia.Model.UI.IWidgetSignature,
        BridaNia.Model.UI.Web.Widgets.IWebWidget,
        BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature,
        BridaNia.Model.UI.Web.Widgets.IPlaceholderWidget,
        BridaNia.Model.UI.Web.Widgets.IPlaceholderWidgetSignature,
        ServiceStudio.Model.Interfaces.IServerPlaceholderWidget,
        ServiceStudio.Model.Interfaces.IPlaceholderWidget,
        ServiceStudio.Model.Interfaces.IArgumentParameter,
        ServiceStudio.Model.Interfaces.IReferedByName,
        ServiceStudio.Model.Interfaces.IObject,
        ServiceStudio.Undo.ITrackableObject,
        ServiceStudio.Serialization.ISSSerializable,
        ServiceStudio.WeakReferences.IObjectWithIdentifier,
        ServiceStudio.Serialization.IXmlSerializable,
        ServiceStudio.Commands.ICommandTarget,
        ServiceStudio.Import.IImportTarget,
        ServiceStudio.CopyPaste.IPasteTarget,
        ServiceStudio.DragDrop.IDropTarget,
        ServiceStudio.DragDrop.IDraggableObject,
        ServiceStudio.PluginAPI.DragDrop.IDraggableType,
        ServiceStudio.PluginAPI.Commands.ICustomCommandTarget,
        ServiceStudio.Model.Interfaces.IHtmlElementWidget,
        ServiceStudio.Model.Interfaces.IWidget,
        ServiceStudio.Model.Interfaces.IContentObject,
        ServiceStudio.Model.HtmlModel.IHtmlElement,
        ServiceStudio.Model.Interfaces.IObjectWithExtendedProperties,
        ServiceStudio.Model.Interfaces.ILegacyWidgetWithFormatting,
        ServiceStudio.Model.Interfaces.IUserVisibleReferenceableElement,
        ServiceStudio.Model.Interfaces.IReferenceableElement,
        ServiceStudio.Model.Interfaces.IGridChildWidgetWithHeight,
        ServiceStudio.Model.Interfaces.IGridChildWidget,
        ServiceStudio.Model.Interfaces.IObjectWithSizeProperties,
        ServiceStudio.Model.Interfaces.ITopLevelWidgetParent,
        ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IPlaceholder,
        ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTopLevelWidget,
        ServiceStudio.Model.Interfaces.IAbstractServerWebWidget,
        ServiceStudio.Model.Interfaces.IServerWidget,
        ServiceStudio.Model.Interfaces.IAbstractWebWidget,
        ServiceStudio.Model.Interfaces.IObjectWithDescription,
        ServiceStudio.Model.Interfaces.IObjectWithWritableName,
        ServiceStudio.PluginAPI.Model.UI.IBuiltinWidget,
        ServiceStudio.PluginAPI.Model.IReferenceableObject,
        ServiceStudio.PluginAPI.Model.IModelObjectWithName,
        ServiceStudio.PluginAPI.Model.UI.IObjectWithWidgets,
        ServiceStudio.Model.Interfaces.IWidgetWithAlignment
    {
        #region BridaNia.Model.UI.IWidget Implementation
        #region Metadata Property Implementation
            // Gives the wrapper a delegate rather than the collection, so this.Metadata is read
            // when the wrapper calls it, and each read of the property builds a new wrapper.
            BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.UI.IWidget.Metadata
            {
                get { return new SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(() => this.Metadata, c=>c); }
            }
            // Passes a null key, so only the name and managedBy values identify the new metadata
            // object.
            T BridaNia.Model.UI.IWidget.CreateMetadata<T>(string name, System.String managedBy)
            {
                return ModelFactory.Create<T>(this, null, name, managedBy);
            }
        #endregion
        #endregion

		#region BridaNia.Model.UI.IWidgetSignature Implementation
		#region TextResources Property Implementation
			System.Collections.Generic.IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.UI.IWidgetSignature.TextResources
			{
				// A missing TextResources object yields an empty sequence instead of null, so
				// callers can enumerate without a check.
				get { return this.TextResources?.Resources ?? Enumerable.Empty<BridaNia.Model.ITextResource>(); }
			}
        #endregion
		#region Methods

			void BridaNia.Model.UI.IWidgetSignature.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, System.String id, System.String value)
			{
				// The BridaNia culture enum is turned into a CultureInfo before the widget's own
				// translation method is called.
				this.CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
			}
			void BridaNia.Model.UI.IWidgetSignature.SetTranslationBehavior(System.String id, BridaNia.Model.Enumerations.TranslationBehavior behavior)
			{
				this.CreateOrUpdateTranslationBehavior(id, behavior);
			}
        #endregion
		#endregion

        #region BridaNia.Model.UI.Web.Widgets.IPlaceholderWidget Implementation
        #region Align Property Implementation
            BridaNia.Model.Enumerations.Align BridaNia.Model.UI.Web.Widgets.IPlaceholderWidget.Align
            {
                // Both casts map Align values by their underlying number, not their names, so the
                // two enums must keep the same numbering for this mapping to hold.
                get { return (BridaNia.Model.Enumerations.Align)this.Align; }
                set { this.Align = (BridaNia.Model.Implementation.Enumerations.Align)value; }
            }
        #endregion
        #region Description Property Implementation
            System.String BridaNia.Model.UI.Web.Widgets.IPlaceholderWidget.Description
            {
                get { return this.Description; }
                set { this.Description = value; }
            }
        #endregion
        #region EffectiveMarginLeft Property Implementation
            BridaNia.Model.Enumerations.EffectiveMarginLeftType BridaNia.Model.UI.Web.Widgets.IPlaceholderWidget.EffectiveMarginLeft
            {
                // Same numeric cast as Align: the margin-left enums must keep matching numbers.
                get { return (BridaNia.Model.Enumerations.EffectiveMarginLeftType)this.EffectiveMarginLeft; }
                set { this.EffectiveMarginLeft = (BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType)value; }
            }
        #endregion
        #region EffectiveWidth Property Implementation
            BridaNia.Model.Enumerations.EffectiveWidthType BridaNia.Model.UI.Web.Widgets.IPlaceholderWidget.EffectiveWidth
            {
                // Same numeric cast between the two width enums.
                get { return (BridaNia.Model.Enumerations.EffectiveWidthType)this.EffectiveWidth; }
                set { this.EffectiveWidth = (BridaNia.Model.Implementation.Enumerations.EffectiveWidthType)value; }
            }
        #endregion
        #region Height Property Implementation
            System.String BridaNia.Model.UI.Web.Widgets.IPlaceholderWidget.Height
            {
                get { return this.Height; }
                set { this.Height = value; }
            }
        #endregion
        #region MarginLeft Property Implementation
            System.String BridaNia.Model.UI.Web.Widgets.IPlaceholderWidget.MarginLeft
            {
                get { return this.MarginLeft; }
                set { this.MarginLeft = value; }
            }
        #endregion
        #region MarginTop Property Implementation
            System.String BridaNia.Model.UI.Web.Widgets.IPlaceholderWidget.MarginTop
            {
                get { return this.MarginTop; }
                set { this.MarginTop = value; }
            }
        #endregion
        #region Name Property Implementation
            System.String BridaNia.Model.UI.Web.Widgets.IPlaceholderWidget.Name
            {
                get { return this.Name; }
                // The setter goes through SetName instead of assigning the field, so writes from
                // the interface take the same path as other name changes.
                set { this.SetName(value); }
            }
        #endregion
        #region StyleClasses Property Implementation
            System.String BridaNia.Model.UI.Web.Widgets.IPlaceholderWidget.StyleClasses
            {
                // The interface calls it StyleClasses, but it reads and writes the widget's Style
                // property.
                get { return this.Style; }
                set { this.Style = value; }
            }
        #endregion
        #region Width Property Implementation
            System.String BridaNia.Model.UI.Web.Widgets.IPlaceholderWidget.Width
            {
                get { return this.Width; }
                set { this.Width = value; }
            }
        #endregion
        #region ExtendedProperties Property Implementation
            BridaNia.Model.ISequence<BridaNia.Model.IExtendedProperty> BridaNia.Model.UI.Web.Widgets.IPlaceholderWidget.ExtendedProperties
            {
                // Built on a delegate over ExtendedProperties, so each read returns a new wrapper
                // over the current collection.
                get { return new SequenceOfModelObjects<BridaNia.Model.IExtendedProperty, ExtendedProperty>(() => this.ExtendedProperties, c=>c); }
            }
        #endregion
        #region Widgets Property Implementation
            BridaNia.Model.ISequence<BridaNia.Model.UI.Web.Widgets.IWebWidget> BridaNia.Model.UI.Web.Widgets.IPlaceholderWidget.Widgets
            {
                // Exposes ChildWidgets, whose elements are AbstractTopLevelWidget instances, as a
                // sequence of IWebWidget.
                get { return new SequenceOfModelObjects<BridaNia.Model.UI.Web.Widgets.IWebWidget, WebWidgets.AbstractTopLevelWidget>(() => this.ChildWidgets, c=>c); }
            }
        #endregion
        #region CreateExtendedProperty Method Implementation
            BridaNia.Model.IExtendedProperty BridaNia.Model.UI.Web.Widgets.IPlaceholderWidget.CreateExtendedProperty()
            {
                // The new ExtendedProperty is given this widget at construction.
                return new ExtendedProperty(this);
            }
        #endregion
        #region CreateWidget Method Implementation
            T BridaNia.Model.UI.Web.Widgets.IPlaceholderWidget.CreateWidget<T>(System.String name, BridaNia.Model.IKey key)
            {
                // The BridaNia key is turned into the model's object key before the child widget
                // is created under this placeholder with the given name.
                return ModelFactory.Create<T>(this, AbstractObject.ToObjectKey(key), name);
            }
        #endregion
        #endregion

        #region BridaNia.Model.UI.Web.Widgets.IPlaceholderWidgetSignature Implementation
        #region Align Property Implementation
            BridaNia.Model.Enumerations.Align BridaNia.Model.UI.Web.Widgets.IPlaceholderWidgetSignature.Align
            {
                // Read-only view with the same numeric enum cast as the writable interface.
                get { return (BridaNia.Model.Enumerations.Align)this.Align; }
            }
        #endregion
        #region Description Property Implementation
            System.String BridaNia.Model.UI.Web.Widgets.IPlaceholderWidgetSignature.Description
            {
                get { return this.Description; }
            }
        #endregion
        #region EffectiveMarginLeft Property Implementation
            BridaNia.Model.Enumerations.EffectiveMarginLeftType BridaNia.Model.UI.Web.Widgets.IPlaceholderWidgetSignature.EffectiveMarginLeft
            {
                get { return (BridaNia.Model.Enumerations.EffectiveMarginLeftType)this.EffectiveMarginLeft; }
            }
        #endregion
        #region EffectiveWidth Property Implementation
            BridaNia.Model.Enumerations.EffectiveWidthType BridaNia.Model.UI.Web.Widgets.IPlaceholderWidgetSignature.EffectiveWidth
            {
                get { return (BridaNia.Model.Enumerations.EffectiveWidthType)this.EffectiveWidth; }
            }
        #endregion
        #region Height Property Implementation
            System.String BridaNia.Model.UI.Web.Widgets.IPlaceholderWidgetSignature.Height
            {
                get { return this.Height; }
            }
        #endregion
        #region IsAjaxRefreshed Property Implementation
            System.Boolean BridaNia.Model.UI.Web.Widgets.IPlaceholderWidgetSignature.IsAjaxRefreshed
            {
                // Reports ThisOrAncestorIsAjaxRefreshed, so a placeholder counts as refreshed when
                // an enclosing widget is refreshed, not just when it is itself.
                get { return this.ThisOrAncestorIsAjaxRefreshed; }
            }
        #endregion
        #region MarginLeft Property Implementation
            System.String BridaNia.Model.UI.Web.Widgets.IPlaceholderWidgetSignature.MarginLeft
            {
                get { return this.MarginLeft; }
            }
        #endregion
        #region MarginTop Property Implementation
            System.String BridaNia.Model.UI.Web.Widgets.IPlaceholderWidgetSignature.MarginTop
            {
                get { return this.MarginTop; }
            }
        #endregion
        #region Name Property Implementation
            System.String BridaNia.Model.UI.Web.Widgets.IPlaceholderWidgetSignature.Name
            {
                get { return this.Name; }
            }
        #endregion
        #region StyleClasses Property Implementation
            System.String BridaNia.Model.UI.Web.Widgets.IPlaceholderWidgetSignature.StyleClasses
            {
                get { return this.Style; }
            }
        #endregion
        #region Width Property Implementation
            System.String BridaNia.Model.UI.Web.Widgets.IPlaceholderWidgetSignature.Width
            {
                get { return this.Width; }
            }
        #endregion
        #region ExtendedProperties Property Implementation
            System.Collections.Generic.IEnumerable<BridaNia.Model.IExtendedPropertySignature> BridaNia.Model.UI.Web.Widgets.IPlaceholderWidgetSignature.ExtendedProperties
            {
                // OfType keeps only items that implement the signature interface and drops nulls,
                // so this view can hold fewer items than ExtendedProperties.
                get { return this.ExtendedProperties.OfType<BridaNia.Model.IExtendedPropertySignature>(); }
            }
        #endregion
        #region Widgets Property Implementation
            System.Collections.Generic.IEnumerable<BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature> BridaNia.Model.UI.Web.Widgets.IPlaceholderWidgetSignature.Widgets
            {
                // Filtered with OfType in the same way, so child widgets that do not implement
                // IWebWidgetSignature are left out.
                get { return this.ChildWidgets.OfType<BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature>(); }
            }
        #endregion
        #endregion

        #region AbstractTopLevelWidget Implementation
		public override sealed AbstractTopLevelWidgetKind AbstractTopLevelWidgetKind
		{
			// Sealed override that returns the single shared kind instance for Placeholder.
			get { return AbstractTopLevelWidgetKind<Kind>.Instance; }
		}
        #endregion

        // Normalizes the name and resolves clashes only for widgets created on the designer. If
        // the result differs from the stored name, it runs the before-change callback, records the
        // change for undo, stores the name and raises the property update, all while holding the
        // write lock.
        private void SetName(string value, SetReason reason)
        {
            // Normalization comes before the comparison, so a value that normalizes to the current
            // name makes no change, records no undo entry and raises no notification.
            value = value.FixEmptyStringAndRemoveNewLines();

            if (Equals(reason, SetReason.WidgetCreationOnDesigner))
            {
                // The name-clash step runs only for the WidgetCreationOnDesigner reason; names set
                // for any other reason are stored exactly as they were normalized.
                value = AbstractObject.NameClash(this, value);
            }

            if (_name != value)
            {
                this.EnterWriteLock();
                try
                {
                    // The callback gets the old name from this.Name and the new value, because
                    // _name is not yet assigned; OwnerESpace.SkipOnBeforeNameChange turns the
                    // callback off.
                    if (!OwnerESpace.SkipOnBeforeNameChange)
                    {
                        CallOnBeforeNameChange(this.Name, value, reason);
                    }
                    // Recorded before _name is written, so the getter it is given still reads the
                    // old value at this point.
                    Operations.CreateChangeField<Placeholder, string>(this, _nameGetter, _nameSetter, NamePropertyDescriptor.PropertyCSharpType);
                    _name = value;
                    // Raised after the field is assigned and while the lock is still held, so
                    // handlers see the new name.
                    OnPropertyUpdate(NamePropertyMetadata);
                }
                finally
                {
                    // The finally block releases the write lock even if the callback or the change
                    // recording throws.
                    this.ExitWriteLock();
                }
            }
        }

        // Uses FixEmptyStringAndNormalizeNewLines, while name, style and width use
        // FixEmptyStringAndRemoveNewLines; otherwise it follows the same compare, lock, record,
        // assign and notify order.
        private void SetDescription(string value, SetReason reason)
        {
            value = value.FixEmptyStringAndNormalizeNewLines();

            if (_description != value)
            {
                this.EnterWriteLock();
                try
                {
                    Operations.CreateChangeField<Placeholder, string>(this, _descriptionGetter, _descriptionSetter, DescriptionPropertyDescriptor.PropertyCSharpType);
                    _description = value;
                    OnPropertyUpdate(DescriptionPropertyMetadata);
                }
                finally
                {
                    this.ExitWriteLock();
                }
            }
        }

        private void SetAlign(Align value, SetReason reason)
        {
            // Enum values need no normalization, so the comparison uses the value as passed in.
            if (_align != value)
            {
                this.EnterWriteLock();
                try
                {
                    Operations.CreateChangeField<Placeholder, Align>(this, _alignGetter, _alignSetter, AlignPropertyDescriptor.PropertyCSharpType);
                    _align = value;
                    OnPropertyUpdate(AlignPropertyMetadata);
                }
                finally
                {
                    this.ExitWriteLock();
                }
            }
        }

        private void SetStyle(string value, SetReason reason)
        {
            // Style text gets the same newline handling as the name before it is compared.
            value = value.FixEmptyStringAndRemoveNewLines();

            if (_style != value)
            {
                this.EnterWriteLock();
                try
                {
                    Operations.CreateChangeField<Placeholder, string>(this, _styleGetter, _styleSetter, StylePropertyDescriptor.PropertyCSharpType);
                    _style = value;
                    OnPropertyUpdate(StylePropertyMetadata);
                }
                finally
                {
                    this.ExitWriteLock();
                }
            }
        }

        private void SetThisOrAncestorIsAjaxRefreshed(bool value, SetReason reason)
        {
            // Writes only when the flag actually flips, so setting the current value records no
            // undo entry.
            if (_thisOrAncestorIsAjaxRefreshed != value)
            {
                this.EnterWriteLock();
                try
                {
                    Operations.CreateChangeField<Placeholder, bool>(this, _thisOrAncestorIsAjaxRefreshedGetter, _thisOrAncestorIsAjaxRefreshedSetter, ThisOrAncestorIsAjaxRefreshedPropertyDescriptor.PropertyCSharpType);
                    _thisOrAncestorIsAjaxRefreshed = value;
                    OnPropertyUpdate(ThisOrAncestorIsAjaxRefreshedPropertyMetadata);
                }
                finally
                {
                    this.ExitWriteLock();
                }
            }
        }

        // Same pattern as the other setters, with an extra grid-layout step before the change is
        // recorded.
        private void SetWidth(string value, SetReason reason)
        {
            value = value.FixEmptyStringAndRemoveNewLines();

            if (_width != value)
            {
                this.EnterWriteLock();
                try
                {
                    // GridLayout is told about the new width inside the lock and before _width
                    // changes, so at that moment the stored field still holds the old width.
                    GridLayout.OnBeforeWidthChanged(value);
                    Operations.CreateChangeField<Placeholder, string>(this, _widthGetter, _widthSetter, WidthPropertyDescriptor.PropertyCSharpType);
                    _width = value;
                    // The width update is raised only after both the grid notice and the undo
                    // record have run.
                    OnPropertyUpdate(WidthPropertyMetadata);
                }
                finally
                {
                    this.ExitWriteLock();
                }
            }
        }
    }
	}
}
