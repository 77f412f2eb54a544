using System;
using System.Collections.Concurrent;
using System.Linq.Expressions;

namespace BridaNia.RuntimeCommon {

    public static class FunctionalExtensions {

        public static Func<T, R> AsFunc<T, R>(this Func<T, R> func) {
            return func;
        }

        /// <summary>
        /// The function's result for the value, so a value can be passed on inside one expression
        /// (e.g. name?.Let(n =&gt; ...)).
        /// </summary>
        public static R Let<T, R>(this T value, Func<T, R> func) {
            return func(value);
        }

        /// <summary>
        /// A function that computes each argument's result once and then answers from a cache
        /// (thread-safe; a null argument is not cached).
        /// </summary>
        public static Func<T, R> Memoize<T, R>(this Func<T, R> func) {
            var cache = new ConcurrentDictionary<T, R>();
            return arg => arg == null ? func(arg) : cache.GetOrAdd(arg, func);
        }

        /// <summary>
        /// The name of the property (or field) that the expression reads, e.g. "Name" for
        /// x =&gt; x.Name.
        /// </summary>
        public static string GetPropertySymbol<T, R>(this T obj, Expression<Func<T, R>> propertyGetter) {
            Expression body = propertyGetter.Body;
            if (body is UnaryExpression unary && (unary.NodeType == ExpressionType.Convert || unary.NodeType == ExpressionType.ConvertChecked)) {
                body = unary.Operand;
            }
            if (body is MemberExpression member) {
                return member.Member.Name;
            }
            throw new ArgumentException("The expression must read a property: " + propertyGetter, nameof(propertyGetter));
        }
    }
}
