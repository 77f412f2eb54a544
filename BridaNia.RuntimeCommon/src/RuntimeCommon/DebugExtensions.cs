/*
 * Assertion helpers that throw InvalidOperationException when a stated condition does not hold.
 * Nearly every public check passes a condition and a message to Check, which calls Fail only on
 * failure; a few call Fail directly so that their context is built only when the check fails. The
 * AndCheck* methods return the checked value unchanged, and the MustBeSet overloads for object
 * treat a boxed empty Guid as unset.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace BridaNia.RuntimeCommon {

    /// <summary>
    /// The assertion library: Must* checks throw when the stated condition does not hold; AndCheck*
    /// checks do the same and hand the checked value back, so they can sit inside an expression.
    /// The optional context is added to the failure message.
    /// </summary>
    [DebuggerNonUserCode]
    public static class DebugExtensions {

        /// <summary>
        /// Builds the message and always throws; e.g. what "string must be set" with context "user
        /// name" gives "Assertion failed: string must be set (user name)", while a null or empty
        /// context adds nothing.
        /// </summary>
        private static void Fail(string what, string context) {
            string message = "Assertion failed: " + what + (string.IsNullOrEmpty(context) ? "" : " (" + context + ")");
            throw new InvalidOperationException(message);
        }

        /// <summary>
        /// Callers build the message text before this call whether or not the check fails; the Func
        /// and params overloads below put off building the context until failure.
        /// </summary>
        private static void Check(bool condition, string what, string context) {
            if (!condition) {
                Fail(what, context);
            }
        }

        /// <summary>
        /// Only a boxed Guid can match; null or any other type gives false.
        /// </summary>
        private static bool IsEmptyGuid(object obj) {
            return obj is Guid guid && guid == Guid.Empty;
        }

        #region Type and identity

        /// <summary>
        /// Uses "is", so null always fails and subclasses pass; the message names the runtime type
        /// actually found.
        /// </summary>
        public static void MustBe<Type>(this object obj, string context = null) {
            Check(obj is Type, "object must be a " + typeof(Type).Name + " but is " + (obj == null ? "null" : obj.GetType().Name), context);
        }

        public static void MustNotBe<Type>(this object obj, string context = null) {
            Check(!(obj is Type), "object must not be a " + typeof(Type).Name, context);
        }

        /// <summary>
        /// object.Equals treats two nulls as equal and otherwise calls the virtual Equals on boxed
        /// values, so an int 1 against a long 1 fails, because Int32.Equals(object) needs an Int32.
        /// </summary>
        public static void MustBe<T1, T2>(this T1 obj, T2 otherObj, string context = null) {
            Check(Equals(obj, otherObj), "'" + obj + "' must be '" + otherObj + "'", context);
        }

        public static void MustNotBe<T1, T2>(this T1 obj, T2 otherObj, string context = null) {
            Check(!Equals(obj, otherObj), "'" + obj + "' must not be '" + otherObj + "'", context);
        }

        /// <summary>
        /// EqualityComparer&lt;Type&gt;.Default uses IEquatable&lt;Type&gt; when the type has it,
        /// without boxing value types.
        /// </summary>
        public static void MustBeEqualTo<Type>(this Type obj, Type otherObj, string context = null) {
            Check(EqualityComparer<Type>.Default.Equals(obj, otherObj), "'" + obj + "' must be equal to '" + otherObj + "'", context);
        }

        public static void MustNotBeEqualTo<Type>(this Type obj, Type otherObj, string context = null) {
            Check(!EqualityComparer<Type>.Default.Equals(obj, otherObj), "'" + obj + "' must not be equal to '" + otherObj + "'", context);
        }

        public static Type AndCheckEqualTo<Type>(this Type obj, Type otherObj, string context = null) {
            obj.MustBeEqualTo(otherObj, context);
            return obj;
        }

        public static void AssertIsInstanceOf(Type type, object obj, string context = null) {
            Check(obj != null && type.IsInstanceOfType(obj), "object must be an instance of " + type.Name, context);
        }

        #endregion

        #region Set / not set

        public static void MustBeSet(this string str, string context = null) {
            Check(!string.IsNullOrEmpty(str), "string must be set", context);
        }

        /// <summary>
        /// A value whose static type is string binds to the string overload, where "" fails; the
        /// same "" typed as object passes here, since only null and the empty Guid count as unset.
        /// </summary>
        public static void MustBeSet(this object obj, string context = null) {
            Check(obj != null && !IsEmptyGuid(obj), "object must be set", context);
        }

        /// <summary>
        /// The format is applied only on failure, and without args contextFormat is used as given,
        /// so braces in it cannot make string.Format throw.
        /// </summary>
        public static void MustBeSet(this object obj, string contextFormat, params object[] args) {
            if (obj == null || IsEmptyGuid(obj)) {
                Fail("object must be set", args == null || args.Length == 0 ? contextFormat : string.Format(contextFormat, args));
            }
        }

        public static void MustBeSet(this Guid guid, string context = null) {
            Check(guid != Guid.Empty, "guid must be set", context);
        }

        /// <summary>
        /// Only null passes; unlike MustBeSet, a boxed empty Guid fails here because it is not
        /// null.
        /// </summary>
        public static void MustNotBeSet(this object obj, string context = null) {
            Check(obj == null, "object must not be set", context);
        }

        /// <summary>
        /// For a non-nullable value type the null test is always true, so this check cannot fail.
        /// </summary>
        public static ObjectType AndCheckNotNull<ObjectType>(this ObjectType obj, string context = null) {
            Check(obj != null, "object must not be null", context);
            return obj;
        }

        public static ObjectType AndCheckNull<ObjectType>(this ObjectType obj, string context = null) {
            Check(obj == null, "object must be null", context);
            return obj;
        }

        #endregion

        #region Conditions and results

        public static void MustBeTrue(this bool cond, string context = null) {
            Check(cond, "condition must be true", context);
        }

        /// <summary>
        /// The delegate runs only on failure; a null delegate gives no context.
        /// </summary>
        public static void MustBeTrue(this bool cond, Func<string> getContext) {
            if (!cond) {
                Fail("condition must be true", getContext == null ? null : getContext());
            }
        }

        /// <summary>
        /// A null bool? fails just as false does.
        /// </summary>
        public static void MustBeTrue(this bool? cond, string context = null) {
            Check(cond == true, "condition must be true", context);
        }

        public static void MustBeFalse(this bool cond, string context = null) {
            Check(!cond, "condition must be false", context);
        }

        /// <summary>
        /// Same as MustBeTrue; kept for callers that chain conditions.
        /// </summary>
        public static void And(bool cond, string context = null) {
            Check(cond, "condition must be true", context);
        }

        public static bool AndCheckResult(this bool succeeded, string context = null) {
            Check(succeeded, "operation must succeed", context);
            return succeeded;
        }

        /// <summary>
        /// Checks a position returned by an IndexOf-like call: it must not be negative.
        /// </summary>
        public static int AndCheckResult(this int pos, string context = null) {
            // E.g. an IndexOf result of -1 fails with "position must not be negative but is -1",
            // while 0 passes.
            Check(pos >= 0, "position must not be negative but is " + pos, context);
            return pos;
        }

        public static IntPtr AndCheckResult(this IntPtr ptr, string context = null) {
            Check(ptr != IntPtr.Zero, "pointer must not be zero", context);
            return ptr;
        }

        public static Guid AndCheckResult(this Guid key, string context = null) {
            Check(key != Guid.Empty, "guid must be set", context);
            return key;
        }

        #endregion

        #region Emptiness

        /// <summary>
        /// Null counts as empty; the message quotes the value found.
        /// </summary>
        public static void MustBeEmpty(this string s, string context = null) {
            Check(string.IsNullOrEmpty(s), "string must be empty but is '" + s + "'", context);
        }

        public static void MustNotBeEmpty(this string s, string context = null) {
            Check(!string.IsNullOrEmpty(s), "string must not be empty", context);
        }

        /// <summary>
        /// A null collection counts as empty. Any() reads at most one element, but on a lazy
        /// sequence that still runs its first step.
        /// </summary>
        public static void MustBeEmpty<T>(this IEnumerable<T> collection, string context = null) {
            Check(collection == null || !collection.Any(), "collection must be empty", context);
        }

        public static void MustNotBeEmpty<T>(this IEnumerable<T> collection, string context = null) {
            Check(collection != null && collection.Any(), "collection must not be empty", context);
        }

        /// <summary>
        /// Takes ICollection so that Count is read without enumerating; null fails.
        /// </summary>
        public static void MustBeSingle<T>(this ICollection<T> collection, string context = null) {
            Check(collection != null && collection.Count == 1, "collection must have exactly one element", context);
        }

        /// <summary>
        /// Returns the same sequence, so a lazy one is enumerated again by the caller. The
        /// overloads below keep the caller's static type and read Count or Length instead of
        /// enumerating.
        /// </summary>
        public static IEnumerable<Type> AndCheckNotEmpty<Type>(this IEnumerable<Type> enumerable, string context = null) {
            enumerable.MustNotBeEmpty(context);
            return enumerable;
        }

        public static ICollection<Type> AndCheckNotEmpty<Type>(this ICollection<Type> collection, string context = null) {
            Check(collection != null && collection.Count > 0, "collection must not be empty", context);
            return collection;
        }

        public static IList<Type> AndCheckNotEmpty<Type>(this IList<Type> list, string context = null) {
            Check(list != null && list.Count > 0, "list must not be empty", context);
            return list;
        }

        public static List<Type> AndCheckNotEmpty<Type>(this List<Type> list, string context = null) {
            Check(list != null && list.Count > 0, "list must not be empty", context);
            return list;
        }

        public static Type[] AndCheckNotEmpty<Type>(this Type[] array, string context = null) {
            Check(array != null && array.Length > 0, "array must not be empty", context);
            return array;
        }

        /// <summary>
        /// Only null and "" fail; whitespace-only text passes.
        /// </summary>
        public static string AndCheckNotEmpty(this string str, string context = null) {
            str.MustNotBeEmpty(context);
            return str;
        }

        public static byte[] AndCheckNotEmpty(this byte[] binary, string context = null) {
            Check(binary != null && binary.Length > 0, "binary must not be empty", context);
            return binary;
        }

        /// <summary>
        /// Same test as AndCheckResult for Guid, with a different failure message.
        /// </summary>
        public static Guid AndCheckNotEmpty(this Guid guid, string context = null) {
            Check(guid != Guid.Empty, "guid must not be empty", context);
            return guid;
        }

        #endregion
    }
}
