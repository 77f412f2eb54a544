/*
 * Exposes a placeholder widget's model state through explicit IWidgetSignature and
 * IPlaceholderWidgetSignature implementations, and updates that state through private setters. The
 * signature members only read fields or delegate to the class's own translation methods, and cast
 * internal enumerations to the BridaNia ones. Every setter follows the same sequence: normalize
 * string input where needed, return early if the value is unchanged, take the write lock, record
 * an undoable field change, assign the field, raise a property update, then release the lock. The
 * public SetName passes SetReason.PropertyChanged, which is the only reason that triggers
 * name-clash resolution.
 */
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using BridaNia.Model;
using BridaNia.Model.UI;
using BridaNia.Model.Implementation;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.PropertyDescriptors;
using BridaNia.ObjectKeys;
using BridaNia.Model.UI.Web.Widgets;
using ServiceStudio.Undo;
using BridaNia.Model.Implementation.Enumerations;
using IWidgetSignature = global::BridaNia.Model.UI.IWidgetSignature;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public sealed partial class ReferencePlaceholder : AbstractReferenceTopLevelWidget, Interfaces.WebWidgetInterfaces.IPlaceholder, IPlaceholderWidgetSignature
            
        {
            #region Interface IWidgetSignature
            
            IEnumerable<ITextResource> IWidgetSignature.TextResources
            {
                get
                {
                    // TextResources may be null, and then the null-conditional access yields null
                    // instead of throwing.
                    IEnumerable<ITextResource> result = TextResources?.Resources;
                    // Callers always get a sequence they can enumerate, which is empty when there
                    // is no resource container.
                    return result ?? Enumerable.Empty<ITextResource>();
                }
            }

            void IWidgetSignature.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value)
            {
                // The culture enumeration is converted to a CultureInfo first, because the class's
                // own CreateOrUpdateTranslation overload takes that type.
                CreateOrUpdateTranslation(BridaNia.Model.Enumerations.CultureExtensions.ToCultureInfo(culture), id, value);
            }

            void IWidgetSignature.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior)
            {
                // Passes the id and behavior through unchanged to the class's translation-behavior
                // method.
                CreateOrUpdateTranslationBehavior(id, behavior);
            }

            #endregion

            #region Interface IPlaceholderWidgetSignature
            
            /// <summary>
            /// An enum-to-enum cast converts by underlying numeric value, so this mapping holds
            /// only while both enumerations keep the same numbers for the same members.
            /// </summary>
            BridaNia.Model.Enumerations.Align IPlaceholderWidgetSignature.Align => (BridaNia.Model.Enumerations.Align)Align;

            string IPlaceholderWidgetSignature.Description => Description;

            BridaNia.Model.Enumerations.EffectiveMarginLeftType IPlaceholderWidgetSignature.EffectiveMarginLeft => (BridaNia.Model.Enumerations.EffectiveMarginLeftType)EffectiveMarginLeft;

            BridaNia.Model.Enumerations.EffectiveWidthType IPlaceholderWidgetSignature.EffectiveWidth => (BridaNia.Model.Enumerations.EffectiveWidthType)EffectiveWidth;

            string IPlaceholderWidgetSignature.Height => Height;

            /// <summary>
            /// Reports the stored flag kept by SetThisOrAncestorIsAjaxRefreshed; nothing is
            /// computed here.
            /// </summary>
            bool IPlaceholderWidgetSignature.IsAjaxRefreshed => ThisOrAncestorIsAjaxRefreshed;

            string IPlaceholderWidgetSignature.MarginLeft => MarginLeft;

            string IPlaceholderWidgetSignature.MarginTop => MarginTop;

            string IPlaceholderWidgetSignature.Name => Name;

            /// <summary>
            /// The signature calls this StyleClasses, but it is the same string kept in the Style
            /// field.
            /// </summary>
            string IPlaceholderWidgetSignature.StyleClasses => Style;

            string IPlaceholderWidgetSignature.Width => Width;

            /// <summary>
            /// OfType drops any element that does not implement the signature interface, and also
            /// drops null entries.
            /// </summary>
            IEnumerable<IExtendedPropertySignature> IPlaceholderWidgetSignature.ExtendedProperties => ExtendedProperties.OfType<IExtendedPropertySignature>();

            /// <summary>
            /// Child widgets that are not IWebWidgetSignature are silently left out of this view.
            /// </summary>
            IEnumerable<IWebWidgetSignature> IPlaceholderWidgetSignature.Widgets => ChildWidgets.OfType<IWebWidgetSignature>();

            #endregion

            #region Named properties
            
            // Name
            private void SetName(string value, SetReason reason)
            {
                // The value is normalized before the comparison below, so the equality check and
                // the stored field both use the normalized form.
                value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
                // Only interactive edits go through NameClash, which may return an adjusted name;
                // merge, load and other reasons keep the value as given.
                if (reason == SetReason.PropertyChanged) value = NameClash(this, value);
                // When the normalized value equals the current name, the method does nothing: it
                // takes no lock, records no undo entry and raises no event.
                if (_name != value)
                {
                    EnterWriteLock();
                    try
                    {
                        // The callback receives the old Name and the new value before the field
                        // changes, unless the owning eSpace has set SkipOnBeforeNameChange.
                        if (!OwnerESpace.SkipOnBeforeNameChange)
                            CallOnBeforeNameChange(Name, value, reason);
                        // The change record is created while _name still holds the old value,
                        // using the getter and setter delegates for this field.
                        Operations.CreateChangeField<ReferencePlaceholder, string>(this, _nameGetter, _nameSetter, NamePropertyDescriptor.PropertyCSharpType);
                        _name = value;
                        // The update is raised after assignment, so listeners read the new name.
                        OnPropertyUpdate(NamePropertyMetadata);
                    }
                    finally
                    {
                        // Releasing in finally frees the write lock even when the callback, the
                        // change record or a listener throws.
                        ExitWriteLock();
                    }
                }
            }
            
            // Description
            private void SetDescription(string value, SetReason reason)
            {
                // Unlike Name and the layout strings, Description normalizes newlines instead of
                // removing them, so multi-line text is kept.
                value = StringUtils.FixEmptyStringAndNormalizeNewLines(value);
                if (_description != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField<ReferencePlaceholder, string>(this, _descriptionGetter, _descriptionSetter, DescriptionPropertyDescriptor.PropertyCSharpType);
                        _description = value;
                        OnPropertyUpdate(DescriptionPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }
            
            // Align
            private void SetAlign(Align value, SetReason reason)
            {
                // Enumeration, bool and key setters skip normalization and compare the raw value
                // directly.
                if (_align != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField<ReferencePlaceholder, Align>(this, _alignGetter, _alignSetter, AlignPropertyDescriptor.PropertyCSharpType);
                        _align = value;
                        OnPropertyUpdate(AlignPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }
            
            // Style
            private void SetStyle(string value, SetReason reason)
            {
                // Style, Width, MarginLeft, MarginTop and Height strip newlines the same way Name
                // does, but they skip the clash check and the before-change callback.
                value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
                if (_style != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField<ReferencePlaceholder, string>(this, _styleGetter, _styleSetter, StylePropertyDescriptor.PropertyCSharpType);
                        _style = value;
                        OnPropertyUpdate(StylePropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }
            
            // ThisOrAncestorIsAjaxRefreshed
            private void SetThisOrAncestorIsAjaxRefreshed(bool value, SetReason reason)
            {
                // Same guarded sequence as the other setters, so writing an identical flag creates
                // no undo entry.
                if (_thisOrAncestorIsAjaxRefreshed != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField<ReferencePlaceholder, bool>(this, _thisOrAncestorIsAjaxRefreshedGetter, _thisOrAncestorIsAjaxRefreshedSetter, ThisOrAncestorIsAjaxRefreshedPropertyDescriptor.PropertyCSharpType);
                        _thisOrAncestorIsAjaxRefreshed = value;
                        OnPropertyUpdate(ThisOrAncestorIsAjaxRefreshedPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }
            
            // Width
            private void SetWidth(string value, SetReason reason)
            {
                // For example, if the new width equals the stored one after newline removal, the
                // setter leaves the model untouched.
                value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
                if (_width != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField<ReferencePlaceholder, string>(this, _widthGetter, _widthSetter, WidthPropertyDescriptor.PropertyCSharpType);
                        _width = value;
                        OnPropertyUpdate(WidthPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }
            
            // MarginLeft
            private void SetMarginLeft(string value, SetReason reason)
            {
                value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
                if (_marginLeft != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField<ReferencePlaceholder, string>(this, _marginLeftGetter, _marginLeftSetter, MarginLeftPropertyDescriptor.PropertyCSharpType);
                        _marginLeft = value;
                        OnPropertyUpdate(MarginLeftPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }
            
            // MarginTop
            private void SetMarginTop(string value, SetReason reason)
            {
                value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
                if (_marginTop != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField<ReferencePlaceholder, string>(this, _marginTopGetter, _marginTopSetter, MarginTopPropertyDescriptor.PropertyCSharpType);
                        _marginTop = value;
                        OnPropertyUpdate(MarginTopPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }
            
            // EffectiveWidth
            private void SetEffectiveWidth(EffectiveWidthType value, SetReason reason)
            {
                // EffectiveWidth keeps this class's own enumeration; the signature property casts
                // it when it is read.
                if (_effectiveWidth != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField<ReferencePlaceholder, EffectiveWidthType>(this, _effectiveWidthGetter, _effectiveWidthSetter, EffectiveWidthPropertyDescriptor.PropertyCSharpType);
                        _effectiveWidth = value;
                        OnPropertyUpdate(EffectiveWidthPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }
            
            // EffectiveMarginLeft
            private void SetEffectiveMarginLeft(EffectiveMarginLeftType value, SetReason reason)
            {
                if (_effectiveMarginLeft != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField<ReferencePlaceholder, EffectiveMarginLeftType>(this, _effectiveMarginLeftGetter, _effectiveMarginLeftSetter, EffectiveMarginLeftPropertyDescriptor.PropertyCSharpType);
                        _effectiveMarginLeft = value;
                        OnPropertyUpdate(EffectiveMarginLeftPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }
            
            // Height
            private void SetHeight(string value, SetReason reason)
            {
                // Height follows the same string path as Width.
                value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
                if (_height != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField<ReferencePlaceholder, string>(this, _heightGetter, _heightSetter, HeightPropertyDescriptor.PropertyCSharpType);
                        _height = value;
                        OnPropertyUpdate(HeightPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }
            
            // OriginalKey
            private void SetOriginalKey(ObjectKey value, SetReason reason)
            {
                // The comparison uses ObjectKey's inequality operator, so whether two keys count
                // as equal depends on how that type defines it.
                if (_originalKey != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField<ReferencePlaceholder, ObjectKey>(this, _originalKeyGetter, _originalKeySetter, OriginalKeyPropertyDescriptor.PropertyCSharpType);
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

            #region AbstractObject overrides

            /// <inheritdoc/>
            public sealed override AbstractReferenceTopLevelWidgetKind AbstractReferenceTopLevelWidgetKind
            {
                get
                {
                    // Returns the shared Instance for this Kind instead of allocating a new kind
                    // object on each access.
                    return AbstractReferenceTopLevelWidgetKind<Kind>.Instance;
                }
            }

            #endregion

            #region Properties
            
            /// <summary>
            /// Sets the name to the specified <paramref name="value"/>.
            /// </summary>
            /// <param name="value">The name to set.</param>
            public void SetName(string value)
            {
                // Uses PropertyChanged, so a name set through this method can be changed by
                // NameClash before it is stored.
                SetName(value, SetReason.PropertyChanged);
            }
            #endregion
        }
    }
}
