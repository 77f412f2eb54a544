/*
 * Identifies a bundle by Key and Hash, with value equality over those two fields, so keys can be
 * compared across servers and stored bundles.
 */
#pragma warning disable

namespace ServiceStudio.Plugins.Templates.Common.Model
{
    using LiteDB;

    internal class TemplatesBundleKey
    {
        public string Hash { get; set; }

        public string Key { get; set; }

        public string UseCase { get; set; }

        public override bool Equals(object obj)
        {
            var other = obj as TemplatesBundleKey;

            // UseCase is ignored, so two keys with the same Key and Hash but different UseCase
            // values are equal.
            return other != null && other.Hash == this.Hash && other.Key == this.Key;
        }

        public override int GetHashCode()
        {
            return Hash.GetHashCode() ^ Key.GetHashCode();
        }

        public static bool operator ==(TemplatesBundleKey obj1, TemplatesBundleKey obj2)
        {
            // Two null keys are equal. A null left side never calls Equals, so it cannot throw.
            if (ReferenceEquals(obj1, null))
            {
                return ReferenceEquals(obj2, null);
            }

            return obj1.Equals(obj2);
        }

        public static bool operator !=(TemplatesBundleKey obj1, TemplatesBundleKey obj2)
        {
            return !(obj1 == obj2);
        }

        public override string ToString() => $"BundleKey [key='{Key}', hash='{Hash}']";
    }
}
