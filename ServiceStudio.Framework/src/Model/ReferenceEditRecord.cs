/*
 * Adapts an edit-record widget to the edit-record and widget signature interfaces and provides the
 * change-tracked setters for two of its style fields. Each explicit interface member forwards to
 * one of the class's own properties, converting enum types or filtering collections where needed.
 * Several signature names map onto different property names; for example, LabelStyle reads
 * DefaultCaptionStyle. The two setters normalize the incoming value and skip all work when it
 * matches the stored one. Otherwise they record an undo step, assign the field and raise a
 * property-update notification, all while holding the write lock.
 */
using System.Collections.Generic;

using BridaNia.Model;
using BridaNia.RuntimeCommon;

using ServiceStudio.Serialization;
using ServiceStudio.WeakReferences;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;


using BridaNia.Model.UI;
using BridaNia.Model.UI.Web.Widgets;
using BridaNia.Model.Enumerations;
using System.Linq;
using IWidgetSignature = global::BridaNia.Model.UI.IWidgetSignature;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public sealed partial class ReferenceEditRecord : AbstractReferenceSingleRecordTable, IEditRecord, Interfaces.ILegacyWidgetWithFormatting
        {
            #region surrogate implementation of IEditRecordWidgetSignature
            /// <summary>
            /// A null TextResources yields an empty sequence, so callers can enumerate without a
            /// null check.
            /// </summary>
            IEnumerable<ITextResource> IWidgetSignature.TextResources => TextResources?.Resources ?? Enumerable.Empty<ITextResource>();
            /// <summary>
            /// The signature's Culture is converted to a CultureInfo before delegating to the
            /// class's own translation method.
            /// </summary>
            void IWidgetSignature.CreateOrUpdateTranslation(Culture culture, string id, string value) =>
                CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);

            void IWidgetSignature.SetTranslationBehavior(string id, TranslationBehavior behavior) =>
                CreateOrUpdateTranslationBehavior(id, behavior);

            string IEditRecordWidgetSignature.CellHeight => CellHeight;
            int? IEditRecordWidgetSignature.CellSpacing => CellSpacing;
            /// <summary>
            /// These enum casts convert by underlying numeric value, so they depend on each pair of
            /// enum types keeping matching numbers for matching members.
            /// </summary>
            DisplayColumns IEditRecordWidgetSignature.DisplayColumns => (BridaNia.Model.Enumerations.DisplayColumns)DisplayColumns;
            EffectiveWidthType IEditRecordWidgetSignature.EffectiveCaptionWidth => (BridaNia.Model.Enumerations.EffectiveWidthType)EffectiveCaptionWidth;
            EffectiveMarginLeftType IEditRecordWidgetSignature.EffectiveMarginLeft => (BridaNia.Model.Enumerations.EffectiveMarginLeftType)EffectiveMarginLeft;
            EffectiveWidthType IEditRecordWidgetSignature.EffectiveValueWidth => (BridaNia.Model.Enumerations.EffectiveWidthType)EffectiveValueWidth;
            EffectiveWidthType IEditRecordWidgetSignature.EffectiveWidth => (BridaNia.Model.Enumerations.EffectiveWidthType)EffectiveWidth;
            string IEditRecordWidgetSignature.LabelStyle => DefaultCaptionStyle;
            string IEditRecordWidgetSignature.LabelWidth => CaptionWidth;
            string IEditRecordWidgetSignature.MarginLeft => MarginLeft;
            string IEditRecordWidgetSignature.MarginTop => MarginTop;
            string IEditRecordWidgetSignature.StyleClasses => Style;
            string IEditRecordWidgetSignature.ValueStyle => DefaultValueStyle;
            string IEditRecordWidgetSignature.VaueWidth => ValueWidth;
            string IEditRecordWidgetSignature.Width => Width;

            /// <summary>
            /// OfType skips any element that does not implement the signature interface rather than
            /// throwing.
            /// </summary>
            IEnumerable<IExtendedPropertySignature> IEditRecordWidgetSignature.ExtendedProperties => ExtendedProperties.OfType<IExtendedPropertySignature>();
            IEnumerable<IRowWidgetSignature> IEditRecordWidgetSignature.Rows => Rows.OfType<IRowWidgetSignature>();
            #endregion

            public sealed override AbstractReferenceSingleRecordTableKind AbstractReferenceSingleRecordTableKind => AbstractReferenceSingleRecordTableKind<Kind>.Instance;

            /// <summary>
            /// The value is normalized before the comparison, so an input that normalizes to the
            /// stored value causes no lock, no undo entry and no notification.
            /// </summary>
            private void SetStyle(string value, SetReason reason)
            {
                value = value.FixEmptyStringAndRemoveNewLines();
                if (_style != value)
                {
                    this.EnterWriteLock();
                    try
                    {
                        // The undo operation is created before the assignment, while the field
                        // still holds its previous value, and uses the field's getter/setter pair
                        // to restore it.
                        Undo.Operations.CreateChangeField(this, _styleGetter, _styleSetter, StylePropertyDescriptor.PropertyCSharpType);
                        _style = value;
                        this.OnPropertyUpdate(StylePropertyMetadata);
                    }
                    finally
                    {
                        // Releasing the lock in finally keeps it from staying held if recording,
                        // assigning or notifying throws.
                        this.ExitWriteLock();
                    }
                }
            }

            /// <summary>
            /// Follows the same normalize, compare, lock, record undo, assign and notify sequence
            /// as SetStyle, applied to the default caption style field.
            /// </summary>
            private void SetDefaultCaptionStyle(string value, SetReason reason)
            {
                value = value.FixEmptyStringAndRemoveNewLines();
                if (_defaultCaptionStyle != value)
                {
                    this.EnterWriteLock();
                    try
                    {
                        Undo.Operations.CreateChangeField(this, _defaultCaptionStyleGetter, _defaultCaptionStyleSetter, DefaultCaptionStylePropertyDescriptor.PropertyCSharpType);
                        _defaultCaptionStyle = value;
                        this.OnPropertyUpdate(DefaultCaptionStylePropertyMetadata);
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
