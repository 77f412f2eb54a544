/*
 * An immutable start-and-length pair with value equality through both Equals and the == and !=
 * operators; ordering considers only the start.
 */
using System;

namespace ServiceStudio.Presenter
{
    [Serializable]
    public sealed class TextSelection : IComparable<TextSelection>
    {
        public readonly int SelectionStart;
        public readonly int SelectionLength;

        public TextSelection(int selectionStart, int selectionLength)
        {
            SelectionStart = selectionStart;
            SelectionLength = selectionLength;
        }

        public override int GetHashCode()
        {
            // Distinct selections can collide: (1, 2) and (2, 1) both hash to 3. Equal selections
            // always hash alike.
            return SelectionStart ^ SelectionLength;
        }

        public override bool Equals(object obj)
        {
            var other = obj as TextSelection;

            return other != null &&
                      SelectionStart == other.SelectionStart &&
                      SelectionLength == other.SelectionLength;
        }

        public override string ToString()
        {
            return SelectionStart + "|" + SelectionLength;
        }

        /// <summary>
        /// Only the start counts, so (5, 2) and (5, 9) compare as 0 although Equals is false. A
        /// null other throws NullReferenceException.
        /// </summary>
        public int CompareTo(TextSelection other)
        {
            return SelectionStart.CompareTo(other.SelectionStart);
        }


        public static bool operator ==(TextSelection ts1, TextSelection ts2)
        {
            // Two nulls are equal; a null and a non-null are not.
            if (ReferenceEquals(ts1, null))
            {
                return ReferenceEquals(ts2, null);
            }

            if (ReferenceEquals(ts2, null))
            {
                return false;
            }

            return ts1.SelectionStart == ts2.SelectionStart && ts1.SelectionLength == ts2.SelectionLength;
        }

        public static bool operator !=(TextSelection ts1, TextSelection ts2)
        {
            if (ReferenceEquals(ts1, null)) 
            {
                return !ReferenceEquals(ts2, null);
            }

            if (ReferenceEquals(ts2, null))
            {
                return true;
            }

            return ts1.SelectionStart != ts2.SelectionStart || ts1.SelectionLength != ts2.SelectionLength;
        }
    }
}
