/*
 * A typed toggle value with a validated key and an optional source label. It exposes its value as
 * text and derives its kind from the type argument. Equality and hashing use the key and the
 * string form of the value, so two toggles of the same T match when their values print the same.
 */
using System;
using System.Linq;

namespace FeatureManagement
{
    public class FeatureToggle<T> : IFeatureToggle
    {
        public FeatureToggle(string key, T value, string source = null)
        {
            if (string.IsNullOrEmpty(key))
            {
                throw new ArgumentException($"Feature Toggle key cannot be empty", nameof(key));
            }
            // Allows only letters, digits, underscores and hyphens; char.IsLetterOrDigit also
            // accepts non-ASCII letters. "dark-mode_2" passes, while "dark mode" throws.
            if (!key.All(c => char.IsLetterOrDigit(c) || c == '_' || c == '-'))
            {
                throw new ArgumentException($"Feature Toggle key contains invalid characters. Only numbers, letters, underscores and hyphens are supported.", nameof(key));
            }

            Key = key;
            Value = value;
            Source = source;
        }
        /// <summary>
        /// Getter-only and never assigned in this class, so it stays false.
        /// </summary>
        public bool IsSticky
        {
            get;
        }

        public string GetKey()
        {
            return Key;
        }
        public string GetValue()
        {
            return Convert.ToString(Value);
        }

        public string GetSource()
        {
            return Source;
        }

        public string Key { get; protected set; }
        public T Value { get; protected set; }
        public string Source { get; protected set; }

        /// <summary>
        /// Maps bool to Boolean and int to Integer; any other T, such as string or double, reports
        /// String.
        /// </summary>
        public FeatureToggleKind GetKind()
        {
            if (typeof(T) == typeof(bool))
            {
                return FeatureToggleKind.Boolean;
            }

            if (typeof(T) == typeof(int))
            {
                return FeatureToggleKind.Integer;
            }

            return FeatureToggleKind.String;
        }

        /// <summary>
        /// The argument must be a FeatureToggle of the same T, so FeatureToggle&lt;int&gt; holding
        /// 1 and FeatureToggle&lt;string&gt; holding "1" are not equal. The source label is
        /// ignored.
        /// </summary>
        public override bool Equals(object obj)
        {
            var featureToggle = obj as FeatureToggle<T>;
            if (featureToggle == null)
            {
                return false;
            }

            return (featureToggle.Key == Key) && Convert.ToString(featureToggle.Value).Equals(Convert.ToString(Value));
        }   

        public override int GetHashCode()
        {
            // Combines the same key and value text that Equals compares, so equal toggles hash
            // alike.
            int hash = 17;
            hash = hash * 23 + Key.GetHashCode();
            hash = hash * 23 + Convert.ToString(Value).GetHashCode();
            return hash;
        }
    }
}
