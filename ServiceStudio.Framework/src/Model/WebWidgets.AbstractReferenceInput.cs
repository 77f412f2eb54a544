/*
 * Gives an abstract reference input widget its mandatory and layout properties (Width, MarginLeft,
 * MarginTop, EffectiveWidth, EffectiveMarginLeft) along with their descriptors, validation and
 * grid layout helper. Every public setter passes SetReason.PropertyChanged to a private setter.
 * Inside a write lock, that setter records an undo change, stores the value and raises a property
 * update. The widget also implements the translation members of IWidgetSignature by forwarding to
 * its own translation methods. The grid layout helper is created on demand and dropped by
 * InvalidateGridLayout, so the next access builds a fresh one.
 */
using System;
using System.Collections.Generic;
using BridaNia.RuntimeCommon;
using TranslationBehavior = BridaNia.Model.Enumerations.TranslationBehavior;
using IWidgetSignature = BridaNia.Model.UI.IWidgetSignature;
using static BridaNia.Model.Enumerations.CultureExtensions;
using System.Linq;
namespace ServiceStudio.Model;
#nullable enable
public static partial class WebWidgets
{
    public abstract partial class AbstractReferenceInput
    {
        /// <summary>
        /// Per-instance cache of the full descriptor sequence, filled on first read of Properties.
        /// </summary>
        private IEnumerable<global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor> properties;
        /// <summary>
        /// Returns an empty sequence when TextResources is null, so callers can always enumerate
        /// the result.
        /// </summary>
        IEnumerable<global::BridaNia.Model.ITextResource?> IWidgetSignature.TextResources => TextResources?.Resources ?? global::System.Linq.Enumerable.Empty<global::BridaNia.Model.ITextResource>();

        void IWidgetSignature.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value)
        {
            // Converts the model culture enum to a CultureInfo before forwarding.
            CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
        }

        void IWidgetSignature.SetTranslationBehavior(string id, TranslationBehavior behavior)
        {
            CreateOrUpdateTranslationBehavior(id, behavior);
        }

        public abstract AbstractReferenceInputKind AbstractReferenceInputKind { get; }

        /// <summary>
        /// Subclasses supply only AbstractReferenceInputKind; this sealed override always returns
        /// it as the parent kind.
        /// </summary>
        public sealed override AbstractReferenceTopLevelWidgetWithParentEditRecordAndValidationKind AbstractReferenceTopLevelWidgetWithParentEditRecordAndValidationKind => AbstractReferenceInputKind;
        /// <summary>
        /// Does nothing when the value compares equal with the stored one. Otherwise it records the
        /// undo change before assigning, then raises the update unless SkipPropertyUpdate rejects
        /// the new value. The finally block releases the write lock even if a step throws.
        /// </summary>
        private void SetMandatory(global::ServiceStudio.Expressions.AbstractExpression value, SetReason reason)
        {
            if (_mandatory != value)
            {
                EnterWriteLock();
                try
                {
                    ServiceStudio.Undo.Operations.CreateChangeField(this, _mandatoryGetter, _mandatorySetter, MandatoryPropertyDescriptor.PropertyCSharpType);
                    _mandatory = value;

                    if (!SkipPropertyUpdate(value))
                    {
                        OnPropertyUpdate(MandatoryPropertyMetadata);
                    }
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Normalizes the value with FixEmptyStringAndRemoveNewLines before comparing it, so a
        /// value that normalizes to the stored string changes nothing and records no undo step.
        /// Unlike SetMandatory, an update is always raised after a real change.
        /// </summary>
        private void SetWidth(string value, SetReason reason)
        {
            value = value.FixEmptyStringAndRemoveNewLines();
            if (_width != value)
            {
                EnterWriteLock();
                try
                {
                    ServiceStudio.Undo.Operations.CreateChangeField(this, _widthGetter, _widthSetter, WidthPropertyDescriptor.PropertyCSharpType);
                    _width = value;
                    OnPropertyUpdate(WidthPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Follows the same normalize, compare, record undo, assign and notify order as SetWidth.
        /// </summary>
        private void SetMarginLeft(string value, SetReason reason)
        {
            value = value.FixEmptyStringAndRemoveNewLines();
            if (_marginLeft != value)
            {
                EnterWriteLock();
                try
                {
                    ServiceStudio.Undo.Operations.CreateChangeField(this, _marginLeftGetter, _marginLeftSetter, MarginLeftPropertyDescriptor.PropertyCSharpType);
                    _marginLeft = value;
                    OnPropertyUpdate(MarginLeftPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Follows the same normalize, compare, record undo, assign and notify order as SetWidth.
        /// </summary>
        private void SetMarginTop(string value, SetReason reason)
        {
            value = value.FixEmptyStringAndRemoveNewLines();
            if (_marginTop != value)
            {
                EnterWriteLock();
                try
                {
                    ServiceStudio.Undo.Operations.CreateChangeField(this, _marginTopGetter, _marginTopSetter, MarginTopPropertyDescriptor.PropertyCSharpType);
                    _marginTop = value;
                    OnPropertyUpdate(MarginTopPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Enum value, so there is no normalization; only a differing value takes the write lock
        /// and records an undo change.
        /// </summary>
        private void SetEffectiveWidth(BridaNia.Model.Implementation.Enumerations.EffectiveWidthType value, SetReason reason)
        {
            if (_effectiveWidth != value)
            {
                EnterWriteLock();
                try
                {
                    ServiceStudio.Undo.Operations.CreateChangeField(this, _effectiveWidthGetter, _effectiveWidthSetter, EffectiveWidthPropertyDescriptor.PropertyCSharpType);
                    _effectiveWidth = value;
                    OnPropertyUpdate(EffectiveWidthPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Same pattern as SetEffectiveWidth, applied to the effective left margin.
        /// </summary>
        private void SetEffectiveMarginLeft(BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType value, SetReason reason)
        {
            if (_effectiveMarginLeft != value)
            {
                EnterWriteLock();
                try
                {
                    ServiceStudio.Undo.Operations.CreateChangeField(this, _effectiveMarginLeftGetter, _effectiveMarginLeftSetter, EffectiveMarginLeftPropertyDescriptor.PropertyCSharpType);
                    _effectiveMarginLeft = value;
                    OnPropertyUpdate(EffectiveMarginLeftPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        #region Construct Properties
        /// <summary>
        /// The getter reads the field without taking the lock, while writes go through SetWidth.
        /// </summary>
        public string Width
        {
            get {
                return _width;
            }
            set {
                SetWidth(value, SetReason.PropertyChanged);
            }
        }

        public string MarginLeft
        {
            get {
                return _marginLeft;
            }
            set {
                SetMarginLeft(value, SetReason.PropertyChanged);
            }
        }

        public string MarginTop
        {
            get {
                return _marginTop;
            }
            set {
                SetMarginTop(value, SetReason.PropertyChanged);
            }
        }

        public BridaNia.Model.Implementation.Enumerations.EffectiveWidthType EffectiveWidth
        {
            get {
                return _effectiveWidth;
            }
            set {
                SetEffectiveWidth(value, SetReason.PropertyChanged);
            }
        }

        public BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType EffectiveMarginLeft
        {
            get {
                return _effectiveMarginLeft;
            }
            set {
                SetEffectiveMarginLeft(value, SetReason.PropertyChanged);
            }
        }

        #endregion

        #region Properties support
        /// <summary>
        /// Built once per instance: the base descriptors followed by Mandatory, Width, MarginLeft,
        /// MarginTop, EffectiveWidth and EffectiveMarginLeft. The result is materialized as an
        /// array, so later calls return the same cached sequence.
        /// </summary>
        public override IEnumerable<global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor> Properties
            => properties ??= base.Properties
                                    .Concat(
                                        MandatoryPropertyDescriptor,
                                        WidthPropertyDescriptor,
                                        MarginLeftPropertyDescriptor,
                                        MarginTopPropertyDescriptor,
                                        EffectiveWidthPropertyDescriptor,
                                        EffectiveMarginLeftPropertyDescriptor)
                                    .ToArray();

        /// <summary>
        /// Checks this class's six descriptor names first and falls back to the base lookup
        /// otherwise, so a name shared with a base descriptor resolves to the descriptor declared
        /// here.
        /// </summary>
        public override global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor? GetPropertyByName(string name)
        {
            if (name == MandatoryPropertyDescriptor.Name)
            {
                return MandatoryPropertyDescriptor;
            }
            if (name == WidthPropertyDescriptor.Name)
            {
                return WidthPropertyDescriptor;
            }
            if (name == MarginLeftPropertyDescriptor.Name)
            {
                return MarginLeftPropertyDescriptor;
            }
            if (name == MarginTopPropertyDescriptor.Name)
            {
                return MarginTopPropertyDescriptor;
            }
            if (name == EffectiveWidthPropertyDescriptor.Name)
            {
                return EffectiveWidthPropertyDescriptor;
            }
            if (name == EffectiveMarginLeftPropertyDescriptor.Name)
            {
                return EffectiveMarginLeftPropertyDescriptor;
            }
            return base.GetPropertyByName(name);
        }

        #endregion
        #region Validations

        /// <summary>
        /// Runs the base checks first. Width must be at least 0 and valid, both margins are checked
        /// for valid values, and Mandatory uses its own rule; EffectiveWidth and
        /// EffectiveMarginLeft are not validated.
        /// </summary>
        protected override void ValidateProperties(Action<global::ServiceStudio.Verify.VerifyMessage> addMessage)
        {
            base.ValidateProperties(addMessage);

            MandatoryPropertyDescriptor.Validate(this, addMessage);
            WidthPropertyDescriptor.ValidateMinValue(this, 0, addMessage );
            WidthPropertyDescriptor.ValidateValue( this, addMessage );
            MarginLeftPropertyDescriptor.ValidateValue( this, addMessage );
            MarginTopPropertyDescriptor.ValidateValue( this, addMessage );
        }

        #endregion

        #region Grid layout

        /// <summary>
        /// The grid supports width, left margin and top margin for this widget, but not height.
        /// </summary>
        public global::ServiceStudio.Model.Interfaces.Dimension SupportedGridDimensions
            => ServiceStudio.Model.Interfaces.Dimension.Width | ServiceStudio.Model.Interfaces.Dimension.MarginLeft | ServiceStudio.Model.Interfaces.Dimension.MarginTop;

        /// <summary>
        /// Any read of this property throws.
        /// </summary>
        public string? WidthDefaultValue => throw new InvalidOperationException();

        AbstractGridLayoutHelper? gridLayout;
        /// <summary>
        /// Creates the helper through AbstractGridLayoutHelper.CreateInstance on the first read
        /// after construction or after InvalidateGridLayout, and reuses it until the next
        /// invalidation.
        /// </summary>
        public AbstractGridLayoutHelper GridLayout
        {
            get {
                if (gridLayout is null)
                {
                    gridLayout = AbstractGridLayoutHelper.CreateInstance(this);
                }

                return gridLayout;
            }
        }

        /// <summary>
        /// Clearing the field makes the next GridLayout read create a new helper for this widget.
        /// </summary>
        public void InvalidateGridLayout()
        {
            gridLayout = null;
        }

        #endregion
    }
}
