/*
 * Holds a start and an end in minutes and compares ranges by value, equal only when both Start and
 * End match. The hash adds both values to a constant, so (570, 630) and (630, 570) share a hash
 * while not being equal.
 */
using System;

namespace ServiceStudio.Model
{
    /// <summary>
    /// Represents a range of time expressed in minutes from 00:00 to 24:00 e.g. between 09:30 and 10:30 the enclosing range is (570, 630) 
    /// </summary>
    public class TimeRange : IEquatable<TimeRange> {

        public int Start { get; private set; }
        public int End { get; private set; }

        internal TimeRange(int start, int end)
        {
            this.Start = start;
            this.End = end;
        }

        public override int GetHashCode()
        {
            return 314159 + Start.GetHashCode() + End.GetHashCode();
        }
        
        /// <summary>
        /// Returns Int32.MinValue for null, otherwise the argument's own hash rather than this
        /// instance's.
        /// </summary>
        public int GetHashCode(TimeRange obj)
        {
            if (obj == null)
                return Int32.MinValue;
            return obj.GetHashCode();
        }

        public bool Equals(TimeRange other)
        {
            if (other == null)
                return false;
            return this.Start == other.Start && this.End == other.End;
        }

        public override bool Equals(object obj)
        {
            // An object that is not a TimeRange becomes null here, so the result is false.
            return Equals(obj as TimeRange);
        }
        
        /// <summary>
        /// Two nulls are equal, exactly one null is not, and otherwise Start and End are compared.
        /// </summary>
        public static bool operator ==(TimeRange item1, TimeRange item2)
        {
            if (item1 is null && item2 is null)
                return true;
            if (item1 is null && item2 is not null ||
                item1 is not null && item2 is null)
                return false;
            return item1.Equals(item2);
        }

        public static bool operator !=(TimeRange item1, TimeRange item2)
        {
            return !(item1 == item2);
        }
    }
}
