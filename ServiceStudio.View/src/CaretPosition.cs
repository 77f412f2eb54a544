using System;

namespace ServiceStudio.View
{
    /// <summary>Representation of a given position within an HtmlEditorView to position the caret on UpdateControl</summary>
    [Serializable]
    public sealed class CaretPosition : IComparable<CaretPosition>
    {
        #region Fields
        
        /// <summary>This widget will have its caret set on it</summary>
        public readonly string WidgetId;
        /// <summary>Value that represents where to position the caret relatively to the related widget's content</summary>
        public readonly RelativePosition RelativePosition;

        #endregion

        #region Constructors

        /// <summary>
        /// Creates a new CaretPosition instance
        /// </summary>
        /// <param name="widgetId"><inheritdoc cref="WidgetId"/></param>
        /// <param name="relativePosition"><inheritdoc cref="RelativePosition"/></param>
        public CaretPosition(string widgetId, RelativePosition relativePosition)
        {
            // There is no null check, so a null widget id is allowed. Equals, CompareTo and
            // GetHashCode all tolerate it.
            WidgetId = widgetId;
            RelativePosition = relativePosition;
        }

        #endregion

        #region Overriden methods

        /// <inheritdoc cref="object.ToString"/>
        public override string ToString()
        {
            return RelativePosition + "|" + WidgetId;
        }

        #endregion

        #region Interface implementations

        /// <inheritdoc cref="IComparable.CompareTo(System.Object?)"/>
        public int CompareTo(CaretPosition? other)
        {
            // A null value sorts before any instance. Ordering uses the widget id only, with
            // ordinal comparison, so two positions on the same widget compare as 0 even when
            // Equals is false.
            if (ReferenceEquals(this, other)) return 0;
            if (other is null) return 1;
            return string.Compare(WidgetId, other.WidgetId, StringComparison.Ordinal);
        }

        #endregion

        #region Equals, GetHashCode and operator overloading

        /// <inheritdoc cref="object.Equals(System.Object?)"/>
        public override bool Equals(object? obj)
        {
            if (ReferenceEquals(this, obj)) return true;
            return obj is CaretPosition other
                   && WidgetId == other.WidgetId
                   && RelativePosition == other.RelativePosition;
        }

        /// <inheritdoc cref="object.GetHashCode"/>
        public override int GetHashCode()
        {
            unchecked
            {
                // 397 spreads the id hash before it is XORed with the enum value. The unchecked
                // block lets the multiplication overflow silently instead of throwing.
                return ((WidgetId != null ? WidgetId.GetHashCode() : 0) * 397) ^ ((int)RelativePosition);
            }
        }

        /// <summary>
        /// A custom comparison operator to compare <see cref="CaretPosition"/>s
        /// </summary>
        /// <param name="caret">A <see cref="CaretPosition"/></param>
        /// <param name="other">Another <see cref="CaretPosition"/></param>
        /// <returns><see langword="true"/> if are equal, <see langword="false"/> otherwise</returns>
        public static bool operator ==(CaretPosition? caret, CaretPosition? other)
        {
            // Reference equality comes first, so null == null is true, and Equals is never called
            // on a null left operand.
            return ReferenceEquals(caret, other) || (!ReferenceEquals(caret, null) && caret.Equals(other));
        }

        /// <summary>
        /// A custom comparison operator to compare <see cref="CaretPosition"/>s
        /// </summary>
        /// <param name="caret">A <see cref="CaretPosition"/></param>
        /// <param name="other">Another <see cref="CaretPosition"/></param>
        /// <returns><see langword="true"/> if are not equal, <see langword="false"/> otherwise</returns>
        public static bool operator !=(CaretPosition? caret, CaretPosition? other)
        {
            // This is the exact negation of == and must stay in step with it.
            return !ReferenceEquals(caret, other) && (ReferenceEquals(caret, null) || !caret.Equals(other));
        }

        #endregion
    }
}
