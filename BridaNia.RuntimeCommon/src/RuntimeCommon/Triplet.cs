/*
 * Holds three values of any types and compares them part by part, so two separately built triplets
 * with equal parts are equal and can serve as one dictionary or set key. The static Triplet.Create
 * infers the three type arguments from its arguments.
 */
using System;
using System.Collections.Generic;

namespace BridaNia.RuntimeCommon {

    /// <summary>
    /// Factory for <see cref="Triplet{T1,T2,T3}"/> with inferred type arguments.
    /// </summary>
    public static class Triplet {
        public static Triplet<T1, T2, T3> Create<T1, T2, T3>(T1 first, T2 second, T3 third) {
            return new Triplet<T1, T2, T3>(first, second, third);
        }
    }

    /// <summary>
    /// Three values with value equality, used as composite dictionary keys.
    /// </summary>
    [Serializable]
    public class Triplet<T1, T2, T3> : IEquatable<Triplet<T1, T2, T3>> {
        /// <summary>
        /// The parts are settable, but a triplet stored as a key must keep them unchanged, because
        /// its hash code is computed from them.
        /// </summary>
        public T1 First { get; set; }

        public T2 Second { get; set; }

        public T3 Third { get; set; }

        public Triplet(T1 first, T2 second, T3 third) {
            First = first;
            Second = second;
            Third = third;
        }

        /// <summary>
        /// Each part is compared with the default comparer for its type, so two null parts count as
        /// equal. A null other gives false.
        /// </summary>
        public bool Equals(Triplet<T1, T2, T3> other) {
            return !ReferenceEquals(other, null)
                && EqualityComparer<T1>.Default.Equals(First, other.First)
                && EqualityComparer<T2>.Default.Equals(Second, other.Second)
                && EqualityComparer<T3>.Default.Equals(Third, other.Third);
        }

        public override bool Equals(object obj) {
            // An object of any other type becomes null through the as-cast and so is never equal.
            return Equals(obj as Triplet<T1, T2, T3>);
        }

        public override int GetHashCode() {
            return ObjectUtils.GetHashCodeBasedOnParts(First, Second, Third);
        }

        public override string ToString() {
            return "(" + First + ", " + Second + ", " + Third + ")";
        }

        /// <summary>
        /// Two nulls are equal, and a null on one side only is unequal. Otherwise the comparison
        /// goes to Equals, so == and Equals always agree.
        /// </summary>
        public static bool operator ==(Triplet<T1, T2, T3> a, Triplet<T1, T2, T3> b) {
            return ReferenceEquals(a, null) ? ReferenceEquals(b, null) : a.Equals(b);
        }

        public static bool operator !=(Triplet<T1, T2, T3> a, Triplet<T1, T2, T3> b) {
            return !(a == b);
        }
    }
}
