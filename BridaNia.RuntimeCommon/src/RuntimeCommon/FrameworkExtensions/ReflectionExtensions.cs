using System;
using System.Linq.Expressions;
using System.Reflection;

namespace BridaNia.FrameworkExtensions {

    public static class ReflectionExtensions {

        /// <summary>
        /// The enum value with the given name (or number); throws ArgumentException when there is
        /// none.
        /// </summary>
        public static TEnum ParseEnum<TEnum>(this string value, bool ignoreCase = false) {
            return (TEnum)Enum.Parse(typeof(TEnum), value, ignoreCase);
        }

        /// <summary>
        /// The enum value with the given name (or number), or default(TEnum) when there is none.
        /// </summary>
        public static TEnum TryParseEnum<TEnum>(this string value) {
            return TryParseEnum(value, default(TEnum));
        }

        /// <summary>
        /// The enum value with the given name (or number), or <paramref name="defaultValue"/> when
        /// there is none.
        /// </summary>
        public static TEnum TryParseEnum<TEnum>(this string value, TEnum defaultValue) {
            if (value == null) {
                return defaultValue;
            }
            try {
                return (TEnum)Enum.Parse(typeof(TEnum), value.Trim());
            } catch (Exception e) when (e is ArgumentException || e is OverflowException) {
                return defaultValue;
            }
        }

        /// <summary>
        /// A compiled factory that calls the type's parameterless constructor.
        /// </summary>
        public static Func<T> ToDefaultConstructorFunc<T>(this Type type) {
            if (!typeof(T).IsAssignableFrom(type)) {
                throw new ArgumentException(type.FullName + " is not a " + typeof(T).FullName, nameof(type));
            }
            return Expression.Lambda<Func<T>>(Expression.Convert(Expression.New(type), typeof(T))).Compile();
        }

        /// <summary>
        /// Wraps a static method with one parameter as a compiled Func, converting the argument to
        /// the method's parameter type and the result to TResult.
        /// </summary>
        public static Func<TArg, TResult> ToOneParameterStaticMethodFunc<TArg, TResult>(this MethodInfo method) {
            if (!method.IsStatic || method.GetParameters().Length != 1) {
                throw new ArgumentException("Method " + method.Name + " must be static and take exactly one parameter.", nameof(method));
            }
            var arg = Expression.Parameter(typeof(TArg), "arg");
            var call = Expression.Call(method, Expression.Convert(arg, method.GetParameters()[0].ParameterType));
            return Expression.Lambda<Func<TArg, TResult>>(Expression.Convert(call, typeof(TResult)), arg).Compile();
        }
    }
}
