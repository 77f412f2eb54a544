/*
 * Extension methods that let calling code state an expectation about a value without changing its
 * own control flow. Each method builds a lambda around one inner check from BridaNia.RuntimeCommon
 * and passes it, together with a report label and the caller's ExceptionType, to
 * ExecuteWithSilentErrorHandling. The void Should* methods only check, while the Silent* methods
 * in the second region also return their input through Safe.Function and OnError, so they can sit
 * inside an expression. Most checks come as a pair, one with and one without a context string. The
 * class has no fields, so nothing is shared between calls and no call order is required.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.CrashAPI {

    /// <summary>
    /// Every helper wraps a throwing Must or AndCheck call in Safe and runs it with silent error
    /// handling, so a failed check becomes a report under the given exceptionType instead of an
    /// exception. DebuggerNonUserCode keeps the debugger from stepping into these wrappers.
    /// </summary>
    public static class DebugExtensions {
        #region ShouldBe

        /// <summary>
        /// The report label is always "DebugExtensions - ShouldBe"; the caller's context, where one
        /// is passed, goes only to the inner check.
        /// </summary>
        [DebuggerNonUserCode]
        public static void ShouldBe<Type>(this object obj, ExceptionType exceptionType) {
            // The label is built with nameof, so it reads "DebugExtensions - ShouldBe" and follows
            // any rename of the method. Inside these generic methods the parameter named Type
            // hides System.Type, so System.Type has to be written in full if it is ever needed
            // here.
            Safe.Action(() => { obj.MustBe<Type>(); })
                .ExecuteWithSilentErrorHandling($"{nameof(DebugExtensions)} - {nameof(ShouldBe)}",
                    exceptionType);
        }

        /// <summary>
        /// Type appears in no parameter, so it cannot be inferred and callers must write it, as in
        /// obj.ShouldBe&lt;Foo&gt;("ctx", type). Without it, obj.ShouldBe("ctx", type) binds to the
        /// non-generic ShouldBe(object, object, ExceptionType) below, which compares obj with the
        /// string instead of using it as context.
        /// </summary>
        [DebuggerNonUserCode]
        public static void ShouldBe<Type>(this object obj, string context, ExceptionType exceptionType) {
            // The lambda captures obj and context, so a closure and a delegate are allocated on
            // every call, even when the check passes. The same holds for every method in this
            // class.
            Safe.Action(() => { obj.MustBe<Type>(context); })
                .ExecuteWithSilentErrorHandling($"{nameof(DebugExtensions)} - {nameof(ShouldBe)}",
                    exceptionType);
        }

        /// <summary>
        /// This is the counterpart of ShouldBe&lt;Type&gt;, and its label reads "DebugExtensions -
        /// ShouldNotBe", so reports from the two are told apart only by the method name in the
        /// label.
        /// </summary>
        [DebuggerNonUserCode]
        public static void ShouldNotBe<Type>(this object obj, ExceptionType exceptionType) {
            Safe.Action(() => { obj.MustNotBe<Type>(); })
                .ExecuteWithSilentErrorHandling($"{nameof(DebugExtensions)} - {nameof(ShouldNotBe)}",
                    exceptionType);
        }

        /// <summary>
        /// As with the generic ShouldBe, Type must be given explicitly. A call without it that
        /// passes a string falls through to ShouldNotBe(object, object, ExceptionType), which
        /// treats the string as the value obj must not be.
        /// </summary>
        [DebuggerNonUserCode]
        public static void ShouldNotBe<Type>(this object obj, string context, ExceptionType exceptionType) {
            Safe.Action(() => { obj.MustNotBe<Type>(context); })
                .ExecuteWithSilentErrorHandling($"{nameof(DebugExtensions)} - {nameof(ShouldNotBe)}",
                    exceptionType);
        }

        /// <summary>
        /// Both parameters are typed object, so value-type arguments are boxed before MustBe sees
        /// them.
        /// </summary>
        [DebuggerNonUserCode]
        public static void ShouldBe(this object obj, object otherObj, ExceptionType exceptionType) {
            // MustBe receives both values unchanged; whether it compares by reference or by Equals
            // is settled inside that check, not in this wrapper.
            Safe.Action(() => { obj.MustBe(otherObj); })
                .ExecuteWithSilentErrorHandling($"{nameof(DebugExtensions)} - {nameof(ShouldBe)}",
                    exceptionType);
        }

        /// <summary>
        /// Four arguments select this overload: obj, otherObj, context and the ExceptionType. If
        /// otherObj is left out and a string is kept, the call binds to the three-argument overload
        /// above, with the string taken as otherObj.
        /// </summary>
        [DebuggerNonUserCode]
        public static void ShouldBe(this object obj, object otherObj, string context,
            ExceptionType exceptionType) {
            Safe.Action(() => { obj.MustBe(otherObj, context); })
                .ExecuteWithSilentErrorHandling($"{nameof(DebugExtensions)} - {nameof(ShouldBe)}",
                    exceptionType);
        }

        /// <summary>
        /// Both values share one type parameter, so the equality check is made between values of
        /// the same static type.
        /// </summary>
        [DebuggerNonUserCode]
        public static void ShouldBeEqualTo<Type>(this Type obj, Type otherObj,
            ExceptionType exceptionType) {
            // obj and otherObj must infer one Type. Unrelated reference types, such as a string
            // receiver and a Uri argument, give no common Type, so the call fails to compile
            // instead of comparing them.
            Safe.Action(() => { obj.MustBeEqualTo(otherObj); })
                .ExecuteWithSilentErrorHandling($"{nameof(DebugExtensions)} - {nameof(ShouldBeEqualTo)}",
                    exceptionType);
        }

        /// <summary>
        /// The label stays "DebugExtensions - ShouldBeEqualTo" for every caller, so context is what
        /// MustBeEqualTo receives to tell one comparison from another.
        /// </summary>
        [DebuggerNonUserCode]
        public static void ShouldBeEqualTo<Type>(this Type obj, Type otherObj, string context,
            ExceptionType exceptionType) {
            Safe.Action(() => { obj.MustBeEqualTo(otherObj, context); })
                .ExecuteWithSilentErrorHandling($"{nameof(DebugExtensions)} - {nameof(ShouldBeEqualTo)}",
                    exceptionType);
        }

        /// <summary>
        /// This mirrors ShouldBe(object, object, ExceptionType) with MustNotBe. A generic
        /// ShouldNotBe&lt;Type&gt; call that leaves out the type argument lands here instead.
        /// </summary>
        [DebuggerNonUserCode]
        public static void ShouldNotBe(this object obj, object otherObj, ExceptionType exceptionType) {
            Safe.Action(() => { obj.MustNotBe(otherObj); })
                .ExecuteWithSilentErrorHandling($"{nameof(DebugExtensions)} - {nameof(ShouldNotBe)}",
                    exceptionType);
        }

        [DebuggerNonUserCode]
        public static void ShouldNotBe(this object obj, object otherObj, string context,
            ExceptionType exceptionType) {
            // As in ShouldBe, otherObj and context travel to the inner check together, and only
            // the class and method name reach the label.
            Safe.Action(() => { obj.MustNotBe(otherObj, context); })
                .ExecuteWithSilentErrorHandling($"{nameof(DebugExtensions)} - {nameof(ShouldNotBe)}",
                    exceptionType);
        }

        /// <summary>
        /// Like ShouldBeEqualTo, both values share one type parameter.
        /// </summary>
        [DebuggerNonUserCode]
        public static void ShouldNotBeEqualTo<Type>(this Type obj, Type otherObj,
            ExceptionType exceptionType) {
            Safe.Action(() => { obj.MustNotBeEqualTo(otherObj); })
                .ExecuteWithSilentErrorHandling(
                    $"{nameof(DebugExtensions)} - {nameof(ShouldNotBeEqualTo)}", exceptionType);
        }

        /// <summary>
        /// This is the context variant of ShouldNotBeEqualTo. obj and otherObj must still share one
        /// Type, and context is passed to MustNotBeEqualTo unchanged.
        /// </summary>
        [DebuggerNonUserCode]
        public static void ShouldNotBeEqualTo<Type>(this Type obj, Type otherObj, string context,
            ExceptionType exceptionType) {
            Safe.Action(() => { obj.MustNotBeEqualTo(otherObj, context); })
                .ExecuteWithSilentErrorHandling(
                    $"{nameof(DebugExtensions)} - {nameof(ShouldNotBeEqualTo)}", exceptionType);
        }

        /// <summary>
        /// Separate string, object and Guid overloads exist so that overload resolution picks the
        /// check suited to each type; a string argument binds here, not to the object overload.
        /// </summary>
        [DebuggerNonUserCode]
        public static void ShouldBeSet(this string str, ExceptionType exceptionType) {
            // A null or empty str reaches MustBeSet as it is. What counts as set for a string is
            // decided by that check.
            Safe.Action(() => { str.MustBeSet(); })
                .ExecuteWithSilentErrorHandling($"{nameof(DebugExtensions)} - {nameof(ShouldBeSet)}",
                    exceptionType);
        }

        [DebuggerNonUserCode]
        public static void ShouldBeSet(this string str, string context, ExceptionType exceptionType) {
            Safe.Action(() => { str.MustBeSet(context); })
                .ExecuteWithSilentErrorHandling($"{nameof(DebugExtensions)} - {nameof(ShouldBeSet)}",
                    exceptionType);
        }

        /// <summary>
        /// Binding follows the static type. A string stored in an object variable lands in this
        /// overload, not the string one, and gets the object form of MustBeSet.
        /// </summary>
        [DebuggerNonUserCode]
        public static void ShouldBeSet(this object obj, ExceptionType exceptionType) {
            Safe.Action(() => { obj.MustBeSet(); })
                .ExecuteWithSilentErrorHandling($"{nameof(DebugExtensions)} - {nameof(ShouldBeSet)}",
                    exceptionType);
        }

        [DebuggerNonUserCode]
        public static void ShouldBeSet(this object obj, string context, ExceptionType exceptionType) {
            // A null obj is still handed to MustBeSet(context); this wrapper adds no null handling
            // of its own.
            Safe.Action(() => { obj.MustBeSet(context); })
                .ExecuteWithSilentErrorHandling($"{nameof(DebugExtensions)} - {nameof(ShouldBeSet)}",
                    exceptionType);
        }

        /// <summary>
        /// Guid is a value type, so this overload is chosen instead of boxing the Guid through the
        /// object overload.
        /// </summary>
        [DebuggerNonUserCode]
        public static void ShouldBeSet(this Guid guid, ExceptionType exceptionType) {
            // A Guid? receiver matches neither Guid overload. Extension receivers allow boxing but
            // not the nullable-to-Guid conversion, so a Guid? is boxed into the object overload.
            Safe.Action(() => { guid.MustBeSet(); })
                .ExecuteWithSilentErrorHandling($"{nameof(DebugExtensions)} - {nameof(ShouldBeSet)}",
                    exceptionType);
        }

        [DebuggerNonUserCode]
        public static void ShouldBeSet(this Guid guid, string context, ExceptionType exceptionType) {
            Safe.Action(() => { guid.MustBeSet(context); })
                .ExecuteWithSilentErrorHandling($"{nameof(DebugExtensions)} - {nameof(ShouldBeSet)}",
                    exceptionType);
        }

        /// <summary>
        /// The condition arrives as an already computed bool, so the caller's expression is
        /// evaluated before this call even when nothing is reported.
        /// </summary>
        [DebuggerNonUserCode]
        public static void ShouldBeTrue(this bool cond, ExceptionType exceptionType) {
            Safe.Action(() => { cond.MustBeTrue(); })
                .ExecuteWithSilentErrorHandling($"{nameof(DebugExtensions)} - {nameof(ShouldBeTrue)}",
                    exceptionType);
        }

        /// <summary>
        /// A string context binds here, and a lambda binds the Func&lt;string&gt; overload below. A
        /// bare null literal converts to both string and Func&lt;string&gt;, so it does not compile
        /// without a cast.
        /// </summary>
        [DebuggerNonUserCode]
        public static void ShouldBeTrue(this bool cond, string context, ExceptionType exceptionType) {
            Safe.Action(() => { cond.MustBeTrue(context); })
                .ExecuteWithSilentErrorHandling($"{nameof(DebugExtensions)} - {nameof(ShouldBeTrue)}",
                    exceptionType);
        }

        /// <summary>
        /// The context is passed as a delegate, so the inner check can defer building the message.
        /// </summary>
        [DebuggerNonUserCode]
        public static void ShouldBeTrue(this bool cond, Func<string> getContext,
            ExceptionType exceptionType) {
            Safe.Action(() => { cond.MustBeTrue(getContext); })
                .ExecuteWithSilentErrorHandling($"{nameof(DebugExtensions)} - {nameof(ShouldBeTrue)}",
                    exceptionType);
        }

        /// <summary>
        /// Nullable bool has its own overload, distinct from the plain bool one.
        /// </summary>
        [DebuggerNonUserCode]
        public static void ShouldBeTrue(this bool? cond, ExceptionType exceptionType) {
            // A null cond is passed to the nullable MustBeTrue as it is; whether null counts as a
            // failure is left to that check.
            Safe.Action(() => { cond.MustBeTrue(); })
                .ExecuteWithSilentErrorHandling($"{nameof(DebugExtensions)} - {nameof(ShouldBeTrue)}",
                    exceptionType);
        }

        [DebuggerNonUserCode]
        public static void ShouldBeTrue(this bool? cond, string context, ExceptionType exceptionType) {
            Safe.Action(() => { cond.MustBeTrue(context); })
                .ExecuteWithSilentErrorHandling($"{nameof(DebugExtensions)} - {nameof(ShouldBeTrue)}",
                    exceptionType);
        }

        /// <summary>
        /// This has the same shape as ShouldBeTrue but calls MustBeFalse. There is no bool? or
        /// Func&lt;string&gt; variant, so a bool? receiver does not compile here without a
        /// conversion.
        /// </summary>
        [DebuggerNonUserCode]
        public static void ShouldBeFalse(this bool cond, ExceptionType exceptionType) {
            Safe.Action(() => { cond.MustBeFalse(); })
                .ExecuteWithSilentErrorHandling($"{nameof(DebugExtensions)} - {nameof(ShouldBeFalse)}",
                    exceptionType);
        }

        [DebuggerNonUserCode]
        public static void ShouldBeFalse(this bool cond, string context, ExceptionType exceptionType) {
            Safe.Action(() => { cond.MustBeFalse(context); })
                .ExecuteWithSilentErrorHandling($"{nameof(DebugExtensions)} - {nameof(ShouldBeFalse)}",
                    exceptionType);
        }

        /// <summary>
        /// There is no string or Guid overload, so a string argument also lands here through its
        /// reference conversion to object, and value types are boxed.
        /// </summary>
        [DebuggerNonUserCode]
        public static void ShouldNotBeSet(this object obj, ExceptionType exceptionType) {
            Safe.Action(() => { obj.MustNotBeSet(); })
                .ExecuteWithSilentErrorHandling($"{nameof(DebugExtensions)} - {nameof(ShouldNotBeSet)}",
                    exceptionType);
        }

        [DebuggerNonUserCode]
        public static void ShouldNotBeSet(this object obj, string context, ExceptionType exceptionType) {
            Safe.Action(() => { obj.MustNotBeSet(context); })
                .ExecuteWithSilentErrorHandling($"{nameof(DebugExtensions)} - {nameof(ShouldNotBeSet)}",
                    exceptionType);
        }

        /// <summary>
        /// A string is also an IEnumerable&lt;char&gt;, but this overload takes string exactly. It
        /// is therefore preferred over ShouldBeEmpty&lt;T&gt; and reaches the string form of
        /// MustBeEmpty.
        /// </summary>
        [DebuggerNonUserCode]
        public static void ShouldBeEmpty(this string s, ExceptionType exceptionType) {
            Safe.Action(() => { s.MustBeEmpty(); })
                .ExecuteWithSilentErrorHandling($"{nameof(DebugExtensions)} - {nameof(ShouldBeEmpty)}",
                    exceptionType);
        }

        [DebuggerNonUserCode]
        public static void ShouldBeEmpty(this string s, string context, ExceptionType exceptionType) {
            Safe.Action(() => { s.MustBeEmpty(context); })
                .ExecuteWithSilentErrorHandling($"{nameof(DebugExtensions)} - {nameof(ShouldBeEmpty)}",
                    exceptionType);
        }

        /// <summary>
        /// As with ShouldBeEmpty, a string receiver binds this overload rather than the
        /// IEnumerable&lt;T&gt; one further down.
        /// </summary>
        [DebuggerNonUserCode]
        public static void ShouldNotBeEmpty(this string s, ExceptionType exceptionType) {
            Safe.Action(() => { s.MustNotBeEmpty(); })
                .ExecuteWithSilentErrorHandling(
                    $"{nameof(DebugExtensions)} - {nameof(ShouldNotBeEmpty)}", exceptionType);
        }

        [DebuggerNonUserCode]
        public static void ShouldNotBeEmpty(this string s, string context, ExceptionType exceptionType) {
            Safe.Action(() => { s.MustNotBeEmpty(context); })
                .ExecuteWithSilentErrorHandling(
                    $"{nameof(DebugExtensions)} - {nameof(ShouldNotBeEmpty)}", exceptionType);
        }

        /// <summary>
        /// The collection is handed to the inner check as is; whether it is enumerated, and how
        /// often, depends on that check.
        /// </summary>
        [DebuggerNonUserCode]
        public static void ShouldBeEmpty<T>(this IEnumerable<T> collection, ExceptionType exceptionType) {
            Safe.Action(() => { collection.MustBeEmpty(); })
                .ExecuteWithSilentErrorHandling($"{nameof(DebugExtensions)} - {nameof(ShouldBeEmpty)}",
                    exceptionType);
        }

        [DebuggerNonUserCode]
        public static void ShouldBeEmpty<T>(this IEnumerable<T> collection, string context,
            ExceptionType exceptionType) {
            // context is forwarded with the collection. The string and collection forms of
            // ShouldBeEmpty share one label, so the label does not show which overload ran.
            Safe.Action(() => { collection.MustBeEmpty(context); })
                .ExecuteWithSilentErrorHandling($"{nameof(DebugExtensions)} - {nameof(ShouldBeEmpty)}",
                    exceptionType);
        }

        /// <summary>
        /// No more specific collection overload exists for ShouldNotBeEmpty, so arrays and
        /// List&lt;T&gt; also bind here through the IEnumerable&lt;T&gt; parameter.
        /// </summary>
        [DebuggerNonUserCode]
        public static void ShouldNotBeEmpty<T>(this IEnumerable<T> collection,
            ExceptionType exceptionType) {
            Safe.Action(() => { collection.MustNotBeEmpty(); })
                .ExecuteWithSilentErrorHandling($"{nameof(DebugExtensions)} - {nameof(ShouldNotBeEmpty)}",
                    exceptionType);
        }

        [DebuggerNonUserCode]
        public static void ShouldNotBeEmpty<T>(this IEnumerable<T> collection, string context,
            ExceptionType exceptionType) {
            Safe.Action(() => { collection.MustNotBeEmpty(context); })
                .ExecuteWithSilentErrorHandling($"{nameof(DebugExtensions)} - {nameof(ShouldNotBeEmpty)}",
                    exceptionType);
        }

        /// <summary>
        /// Takes ICollection, not IEnumerable, so the inner check receives a collection with a
        /// known count.
        /// </summary>
        [DebuggerNonUserCode]
        public static void ShouldBeSingle<T>(this ICollection<T> collection, ExceptionType exceptionType) {
            // A value typed only as IEnumerable<T> does not convert implicitly to ICollection<T>.
            // Such a caller has to materialize it first, for example with ToList, before calling
            // this.
            Safe.Action(() => { collection.MustBeSingle(); })
                .ExecuteWithSilentErrorHandling($"{nameof(DebugExtensions)} - {nameof(ShouldBeSingle)}",
                    exceptionType);
        }

        [DebuggerNonUserCode]
        public static void ShouldBeSingle<T>(this ICollection<T> collection, string context,
            ExceptionType exceptionType) {
            // In this context variant only the collection and context reach MustBeSingle, and both
            // ShouldBeSingle forms share one label.
            Safe.Action(() => { collection.MustBeSingle(context); })
                .ExecuteWithSilentErrorHandling($"{nameof(DebugExtensions)} - {nameof(ShouldBeSingle)}",
                    exceptionType);
        }

        #endregion ShouldBe

        #region SilentCheckResult

        /// <summary>
        /// Value-returning checks follow one pattern: the inner AndCheck call returns the value
        /// when it passes, and OnError returns the same input when it throws, so the result equals
        /// the input either way.
        /// </summary>
        [DebuggerNonUserCode]
        public static bool SilentCheckResult(this bool succeeded, ExceptionType exceptionType) {
            // On failure the input flag itself is returned, so the caller's own success or failure
            // path is unchanged; only a report is added.
            return Safe.Function(() => succeeded.AndCheckResult())
                .OnError(_ => succeeded)
                .ExecuteWithSilentErrorHandling($"{nameof(DebugExtensions)} - {nameof(SilentCheckResult)}",
                    exceptionType);
        }

        /// <summary>
        /// This works like the overload above, with context handed to AndCheckResult. The label
        /// still names SilentCheckResult, with no trace of the context.
        /// </summary>
        [DebuggerNonUserCode]
        public static bool SilentCheckResult(this bool succeeded, string context,
            ExceptionType exceptionType) {
            return Safe.Function(() => succeeded.AndCheckResult(context))
                .OnError(_ => succeeded)
                .ExecuteWithSilentErrorHandling($"{nameof(DebugExtensions)} - {nameof(SilentCheckResult)}",
                    exceptionType);
        }

        /// <summary>
        /// The class constraint limits this to reference types, for which a null check applies.
        /// </summary>
        [DebuggerNonUserCode]
        public static ObjectType SilentCheckNull<ObjectType>(this ObjectType obj,
            ExceptionType exceptionType) where ObjectType : class {
            // The fallback hands back obj unchanged, so a failed check never replaces the value
            // the caller keeps using.
            return Safe.Function(() => obj.AndCheckNull())
                .OnError(_ => obj)
                .ExecuteWithSilentErrorHandling($"{nameof(DebugExtensions)} - {nameof(SilentCheckNull)}",
                    exceptionType);
        }

        /// <summary>
        /// This is SilentCheckNull with context forwarded. Both lambdas capture obj, so the OnError
        /// value is the reference the caller passed, not anything the check produced.
        /// </summary>
        [DebuggerNonUserCode]
        public static ObjectType SilentCheckNull<ObjectType>(this ObjectType obj, string context,
            ExceptionType exceptionType) where ObjectType : class {
            return Safe.Function(() => obj.AndCheckNull(context))
                .OnError(_ => obj)
                .ExecuteWithSilentErrorHandling($"{nameof(DebugExtensions)} - {nameof(SilentCheckNull)}",
                    exceptionType);
        }

        /// <summary>
        /// The class constraint keeps value types out. A nullable struct such as int? does not
        /// satisfy it, so that kind of value cannot be checked through this method.
        /// </summary>
        [DebuggerNonUserCode]
        public static ObjectType SilentCheckNotNull<ObjectType>(this ObjectType obj,
            ExceptionType exceptionType) where ObjectType : class {
            return Safe.Function(() => obj.AndCheckNotNull())
                .OnError(_ => obj)
                .ExecuteWithSilentErrorHandling(
                    $"{nameof(DebugExtensions)} - {nameof(SilentCheckNotNull)}", exceptionType);
        }

        [DebuggerNonUserCode]
        public static ObjectType SilentCheckNotNull<ObjectType>(this ObjectType obj, string context,
            ExceptionType exceptionType) where ObjectType : class {
            return Safe.Function(() => obj.AndCheckNotNull(context))
                .OnError(_ => obj)
                .ExecuteWithSilentErrorHandling(
                    $"{nameof(DebugExtensions)} - {nameof(SilentCheckNotNull)}", exceptionType);
        }

        /// <summary>
        /// IEnumerable, ICollection, IList, array, string, byte array and Guid each have their own
        /// overload so the returned value keeps the caller's static type; for example, an IList
        /// argument comes back as IList, not IEnumerable.
        /// </summary>
        [DebuggerNonUserCode]
        public static IEnumerable<Type> SilentCheckNotEmpty<Type>(this IEnumerable<Type> enumerable,
            ExceptionType exceptionType) {
            // An argument whose static type is exactly IEnumerable<T> binds here. On the failure
            // path OnError hands back the very same query object, so enumerating it later runs the
            // query again.
            return Safe.Function(() => enumerable.AndCheckNotEmpty())
                .OnError(_ => enumerable)
                .ExecuteWithSilentErrorHandling(
                    $"{nameof(DebugExtensions)} - {nameof(SilentCheckNotEmpty)}", exceptionType);
        }

        [DebuggerNonUserCode]
        public static IEnumerable<Type> SilentCheckNotEmpty<Type>(this IEnumerable<Type> enumerable,
            string context, ExceptionType exceptionType) {
            return Safe.Function(() => enumerable.AndCheckNotEmpty(context))
                .OnError(_ => enumerable)
                .ExecuteWithSilentErrorHandling(
                    $"{nameof(DebugExtensions)} - {nameof(SilentCheckNotEmpty)}", exceptionType);
        }

        /// <summary>
        /// A List&lt;T&gt; binds to the IList&lt;T&gt; overload instead, because IList&lt;T&gt;
        /// converts to ICollection&lt;T&gt;. This one serves receivers typed as
        /// ICollection&lt;T&gt; and types such as HashSet&lt;T&gt;, which implement
        /// ICollection&lt;T&gt; but not IList&lt;T&gt;.
        /// </summary>
        [DebuggerNonUserCode]
        public static ICollection<Type> SilentCheckNotEmpty<Type>(this ICollection<Type> collection,
            ExceptionType exceptionType) {
            return Safe.Function(() => collection.AndCheckNotEmpty())
                .OnError(_ => collection)
                .ExecuteWithSilentErrorHandling(
                    $"{nameof(DebugExtensions)} - {nameof(SilentCheckNotEmpty)}", exceptionType);
        }

        [DebuggerNonUserCode]
        public static ICollection<Type> SilentCheckNotEmpty<Type>(this ICollection<Type> collection,
            string context, ExceptionType exceptionType) {
            return Safe.Function(() => collection.AndCheckNotEmpty(context))
                .OnError(_ => collection)
                .ExecuteWithSilentErrorHandling(
                    $"{nameof(DebugExtensions)} - {nameof(SilentCheckNotEmpty)}", exceptionType);
        }

        /// <summary>
        /// This is the most specific of the three interface overloads. A List&lt;int&gt; lands here
        /// and the result stays IList&lt;int&gt;, so index access remains available without a cast.
        /// </summary>
        [DebuggerNonUserCode]
        public static IList<Type> SilentCheckNotEmpty<Type>(this IList<Type> list,
            ExceptionType exceptionType) {
            return Safe.Function(() => list.AndCheckNotEmpty())
                .OnError(_ => list)
                .ExecuteWithSilentErrorHandling(
                    $"{nameof(DebugExtensions)} - {nameof(SilentCheckNotEmpty)}", exceptionType);
        }

        [DebuggerNonUserCode]
        public static IList<Type> SilentCheckNotEmpty<Type>(this IList<Type> list, string context,
            ExceptionType exceptionType) {
            return Safe.Function(() => list.AndCheckNotEmpty(context))
                .OnError(_ => list)
                .ExecuteWithSilentErrorHandling(
                    $"{nameof(DebugExtensions)} - {nameof(SilentCheckNotEmpty)}", exceptionType);
        }

        /// <summary>
        /// An array argument matches Type[] exactly, so it wins over the IList&lt;T&gt;,
        /// ICollection&lt;T&gt; and IEnumerable&lt;T&gt; overloads and the caller gets an array
        /// back.
        /// </summary>
        [DebuggerNonUserCode]
        public static Type[] SilentCheckNotEmpty<Type>(this Type[] array, ExceptionType exceptionType) {
            return Safe.Function(() => array.AndCheckNotEmpty())
                .OnError(_ => array)
                .ExecuteWithSilentErrorHandling(
                    $"{nameof(DebugExtensions)} - {nameof(SilentCheckNotEmpty)}", exceptionType);
        }

        /// <summary>
        /// Named AndCheckNotEmpty but silent like its neighbours; its report label still reads
        /// SilentCheckNotEmpty.
        /// </summary>
        [DebuggerNonUserCode]
        public static Type[] AndCheckNotEmpty<Type>(this Type[] array, string context,
            ExceptionType exceptionType) {
            // This method requires an exceptionType, so the inner call with only context cannot
            // bind back to it and recurse; it resolves to another AndCheckNotEmpty overload that
            // takes an array and a string.
            return Safe.Function(() => array.AndCheckNotEmpty(context))
                .OnError(_ => array)
                .ExecuteWithSilentErrorHandling(
                    $"{nameof(DebugExtensions)} - {nameof(SilentCheckNotEmpty)}", exceptionType);
        }

        /// <summary>
        /// A string binds here rather than to SilentCheckNotEmpty&lt;char&gt; over
        /// IEnumerable&lt;char&gt;, because string is an exact match and keeps its static type on
        /// return.
        /// </summary>
        [DebuggerNonUserCode]
        public static string SilentCheckNotEmpty(this string str, ExceptionType exceptionType) {
            return Safe.Function(() => str.AndCheckNotEmpty())
                .OnError(_ => str)
                .ExecuteWithSilentErrorHandling(
                    $"{nameof(DebugExtensions)} - {nameof(SilentCheckNotEmpty)}", exceptionType);
        }

        [DebuggerNonUserCode]
        public static string SilentCheckNotEmpty(this string str, string context,
            ExceptionType exceptionType) {
            return Safe.Function(() => str.AndCheckNotEmpty(context))
                .OnError(_ => str)
                .ExecuteWithSilentErrorHandling(
                    $"{nameof(DebugExtensions)} - {nameof(SilentCheckNotEmpty)}", exceptionType);
        }

        /// <summary>
        /// A byte[] matches both this method and the generic Type[] overload with Type as byte. The
        /// tie goes to the non-generic method, so a byte array takes the byte[] form of
        /// AndCheckNotEmpty.
        /// </summary>
        [DebuggerNonUserCode]
        public static byte[] SilentCheckNotEmpty(this byte[] binary, ExceptionType exceptionType) {
            return Safe.Function(() => binary.AndCheckNotEmpty())
                .OnError(_ => binary)
                .ExecuteWithSilentErrorHandling(
                    $"{nameof(DebugExtensions)} - {nameof(SilentCheckNotEmpty)}", exceptionType);
        }

        [DebuggerNonUserCode]
        public static byte[] SilentCheckNotEmpty(this byte[] binary, string context,
            ExceptionType exceptionType) {
            return Safe.Function(() => binary.AndCheckNotEmpty(context))
                .OnError(_ => binary)
                .ExecuteWithSilentErrorHandling(
                    $"{nameof(DebugExtensions)} - {nameof(SilentCheckNotEmpty)}", exceptionType);
        }
        
        /// <summary>
        /// Guid is a struct passed by value, so the value OnError returns is a copy of the caller's
        /// Guid taken at the call.
        /// </summary>
        [DebuggerNonUserCode]
        public static Guid SilentCheckNotEmpty(this Guid guid, ExceptionType exceptionType) {
            return Safe.Function(() => guid.AndCheckNotEmpty())
                .OnError(_ => guid)
                .ExecuteWithSilentErrorHandling(
                    $"{nameof(DebugExtensions)} - {nameof(SilentCheckNotEmpty)}", exceptionType);
        }

        /// <summary>
        /// Named AndCheckNotEmpty but silent like its neighbours; its report label still reads
        /// SilentCheckNotEmpty.
        /// </summary>
        [DebuggerNonUserCode]
        public static Guid AndCheckNotEmpty(this Guid guid, string context,
            ExceptionType exceptionType) {
            // As with the array variant, the three-parameter signature keeps the inner call, which
            // passes only context, from binding back here.
            return Safe.Function(() => guid.AndCheckNotEmpty(context))
                .OnError(_ => guid)
                .ExecuteWithSilentErrorHandling(
                    $"{nameof(DebugExtensions)} - {nameof(SilentCheckNotEmpty)}", exceptionType);
        }

        /// <summary>
        /// The int is returned unchanged whether or not the check passes.
        /// </summary>
        [DebuggerNonUserCode]
        public static int SilentCheckResult(this int pos, ExceptionType exceptionType) {
            return Safe.Function(() => pos.AndCheckResult())
                .OnError(_ => pos)
                .ExecuteWithSilentErrorHandling($"{nameof(DebugExtensions)} - {nameof(SilentCheckResult)}",
                    exceptionType);
        }

        /// <summary>
        /// In this context variant pos is an int passed by value, so OnError returns exactly the
        /// number supplied; for example, 0 comes back as 0 and -1 as -1.
        /// </summary>
        [DebuggerNonUserCode]
        public static int SilentCheckResult(this int pos, string context, ExceptionType exceptionType) {
            return Safe.Function(() => pos.AndCheckResult(context))
                .OnError(_ => pos)
                .ExecuteWithSilentErrorHandling($"{nameof(DebugExtensions)} - {nameof(SilentCheckResult)}",
                    exceptionType);
        }

        /// <summary>
        /// Every handle value, IntPtr.Zero included, goes to AndCheckResult unchanged and is
        /// returned unchanged on failure. Which values fail is decided by the check.
        /// </summary>
        [DebuggerNonUserCode]
        public static IntPtr SilentCheckResult(this IntPtr ptr, ExceptionType exceptionType) {
            return Safe.Function(() => ptr.AndCheckResult())
                .OnError(_ => ptr)
                .ExecuteWithSilentErrorHandling($"{nameof(DebugExtensions)} - {nameof(SilentCheckResult)}",
                    exceptionType);
        }

        /// <summary>
        /// Named AndCheckResult but silent like its neighbours; its report label still reads
        /// SilentCheckResult.
        /// </summary>
        [DebuggerNonUserCode]
        public static IntPtr AndCheckResult(this IntPtr ptr, string context,
            ExceptionType exceptionType) {
            // The inner ptr.AndCheckResult(context) passes one argument besides the receiver, so
            // it cannot call this three-parameter method again; it resolves to another
            // AndCheckResult overload.
            return Safe.Function(() => ptr.AndCheckResult(context))
                .OnError(_ => ptr)
                .ExecuteWithSilentErrorHandling($"{nameof(DebugExtensions)} - {nameof(SilentCheckResult)}",
                    exceptionType);
        }

        /// <summary>
        /// Returns obj, not otherObj, in both the passing and failing cases.
        /// </summary>
        [DebuggerNonUserCode]
        public static Type SilentCheckEqualTo<Type>(this Type obj, Type otherObj,
            ExceptionType exceptionType) {
            return Safe.Function(() => obj.AndCheckEqualTo(otherObj))
                .OnError(_ => obj)
                .ExecuteWithSilentErrorHandling(
                    $"{nameof(DebugExtensions)} - {nameof(SilentCheckEqualTo)}", exceptionType);
        }

        /// <summary>
        /// In this context variant, context goes to AndCheckEqualTo together with otherObj, while
        /// the label stays "DebugExtensions - SilentCheckEqualTo".
        /// </summary>
        [DebuggerNonUserCode]
        public static Type SilentCheckEqualTo<Type>(this Type obj, Type otherObj, string context,
            ExceptionType exceptionType) {
            return Safe.Function(() => obj.AndCheckEqualTo(otherObj, context))
                .OnError(_ => obj)
                .ExecuteWithSilentErrorHandling(
                    $"{nameof(DebugExtensions)} - {nameof(SilentCheckEqualTo)}", exceptionType);
        }

        /// <summary>
        /// The Guid is returned unchanged whether or not the check passes.
        /// </summary>
        [DebuggerNonUserCode]
        public static Guid SilentCheckResult(this Guid key, ExceptionType exceptionType) {
            return Safe.Function(() => key.AndCheckResult())
                .OnError(_ => key)
                .ExecuteWithSilentErrorHandling($"{nameof(DebugExtensions)} - {nameof(SilentCheckResult)}",
                    exceptionType);
        }

        /// <summary>
        /// This is the context variant of the Guid SilentCheckResult. Its label matches the bool,
        /// int and IntPtr variants, so only the context and exceptionType separate their reports.
        /// </summary>
        [DebuggerNonUserCode]
        public static Guid SilentCheckResult(this Guid key, string context, ExceptionType exceptionType) {
            return Safe.Function(() => key.AndCheckResult(context))
                .OnError(_ => key)
                .ExecuteWithSilentErrorHandling($"{nameof(DebugExtensions)} - {nameof(SilentCheckResult)}",
                    exceptionType);
        }

        #endregion SilentCheckResult

        #region Assert

        /// <summary>
        /// Reports an existing exception quietly; the caller continues after this returns. The
        /// context string is used directly as the report label, unlike the other helpers, which
        /// always pass their own class and method name.
        /// </summary>
        [DebuggerNonUserCode]
        public static void SilentAssert(this Exception exception, string context,
            ExceptionType exceptionType) {
            // Throwing the given exception inside Safe.Action routes it through the same silent
            // reporting as a failed check, so it is logged under context and exceptionType without
            // leaving this method.
            Safe.Action(() => throw exception)
                .ExecuteWithSilentErrorHandling(context, exceptionType);
        }

        #endregion Assert
    }
}
