using System;
using System.Collections.Generic;

namespace BridaNia.RuntimeCommon {

    /// <summary>
    /// Factory for <see cref="Pair{T1,T2}"/> with inferred type arguments.
    /// </summary>
    public static class Pair {
        public static Pair<T1, T2> Create<T1, T2>(T1 first, T2 second) {
            return new Pair<T1, T2>(first, second);
        }
    }

    /// <summary>
    /// Two values with value equality, used as composite dictionary keys.
    /// </summary>
    /// <summary>
    /// The two items of any <see cref="Pair{T1,T2}"/>, for callers that don't know its type arguments.
    /// </summary>
    public interface IPair {
        object First { get; }

        object Second { get; }
    }

    [Serializable]
    public class Pair<T1, T2> : IEquatable<Pair<T1, T2>>, IPair {
        public T1 First { get; set; }

        public T2 Second { get; set; }

        object IPair.First => First;

        object IPair.Second => Second;

        public Pair(T1 first, T2 second) {
            First = first;
            Second = second;
        }

        public bool Equals(Pair<T1, T2> other) {
            return !ReferenceEquals(other, null)
                && EqualityComparer<T1>.Default.Equals(First, other.First)
                && EqualityComparer<T2>.Default.Equals(Second, other.Second);
        }

        public override bool Equals(object obj) {
            return Equals(obj as Pair<T1, T2>);
        }

        public override int GetHashCode() {
            return ObjectUtils.GetHashCodeBasedOnParts(First, Second);
        }

        public override string ToString() {
            return "(" + First + ", " + Second + ")";
        }

        public static bool operator ==(Pair<T1, T2> a, Pair<T1, T2> b) {
            return ReferenceEquals(a, null) ? ReferenceEquals(b, null) : a.Equals(b);
        }

        public static bool operator !=(Pair<T1, T2> a, Pair<T1, T2> b) {
            return !(a == b);
        }
    }
}
