using System;
using System.Linq.Expressions;
using System.Reflection;
using System.Text;

namespace BridaNia.FrameworkExtensions {

    /// <summary>
    /// Names the static method that gives the display name of an enum's values, e.g.
    /// [DisplayNameMethod(typeof(KindExtensions), nameof(KindExtensions.DisplayName))].
    /// </summary>
    [AttributeUsage(AttributeTargets.Enum, AllowMultiple = false, Inherited = false)]
    public sealed class DisplayNameMethodAttribute : Attribute {

        public Type Type { get; }

        public string MethodName { get; }

        public DisplayNameMethodAttribute(Type type, string methodName) {
            Type = type;
            MethodName = methodName;
        }
    }

    public static class EnumWithDisplayNameMethod {

        /// <summary>
        /// The display-name function that the enum's DisplayNameMethod attribute names, taking the
        /// enum value as its one parameter. Without the attribute, the value's name split into words
        /// ("DontTranslate" gives "Dont Translate").
        /// </summary>
        public static Func<TEnum, string> GetDisplayNameMethodDelegate<TEnum>() {
            var attribute = typeof(TEnum).GetCustomAttribute<DisplayNameMethodAttribute>();
            if (attribute != null) {
                var method = attribute.Type.GetMethod(attribute.MethodName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static, null, new[] { typeof(TEnum) }, null);
                if (method == null) {
                    throw new MissingMethodException(attribute.Type.FullName, attribute.MethodName);
                }
                return method.ToOneParameterStaticMethodFunc<TEnum, string>();
            }
            return value => SplitWords(value.ToString());
        }

        private static string SplitWords(string name) {
            var sb = new StringBuilder(name.Length + 4);
            for (int i = 0; i < name.Length; i++) {
                if (i > 0 && char.IsUpper(name[i]) && char.IsLower(name[i - 1])) {
                    sb.Append(' ');
                }
                sb.Append(name[i]);
            }
            return sb.ToString();
        }
    }
}
