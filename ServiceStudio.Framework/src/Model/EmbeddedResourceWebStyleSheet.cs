/*
 * Stands for a CSS stylesheet that lives as an embedded resource in an assembly, identified by
 * assembly name, namespace and resource name. It carries no content: every value reads as empty,
 * every setter throws, it has no definitions or classes, its generation is zero and its owner is
 * null. Equality and hashing depend only on the owner key passed to the constructor.
 */
using System.Collections.Generic;
using System.Linq;
using BridaNia.MetaModel.CompoundKeys;
using BridaNia.ObjectKeys;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.PropertyDescriptors;

namespace ServiceStudio.Model
{
    internal class EmbeddedResourceWebStyleSheet : IEmbeddedCssStyleSheet
    {

        private readonly ObjectKey OwnerKey;

        public ObjectKey Key { get { return OwnerKey; } }

        public CompoundKey AbsoluteKey { get; private set; }

        public string AssemblyName { get; private set; }

        public string Namespace { get; private set; }

        public string ResourceName { get; private set; }

        public string DesignTimeValue { get { return string.Empty; } }

        public EmbeddedResourceWebStyleSheet(ObjectKey ownerKey, string assemblyName, string @namespace, string resourceName)
        {
            OwnerKey = ownerKey;
            AssemblyName = assemblyName;
            Namespace = @namespace;
            ResourceName = resourceName;
        }

        /// <summary>
        /// All three value properties are read-only in effect: reads give an empty string and any
        /// write throws InvalidOperationException.
        /// </summary>
        public string EffectiveValue { get { return string.Empty; } set { throw new System.InvalidOperationException("Not possible to modify embedded stylesheets."); } }
        public string UserEffectiveValue { get { return string.Empty; } set { throw new System.InvalidOperationException("Not possible to modify embedded stylesheets."); } }
        public string GeneratedEffectiveValue { get { return string.Empty; } set { throw new System.InvalidOperationException("Not possible to modify embedded stylesheets."); } }

        /// <summary>
        /// The generation is fixed at zero because the content never changes.
        /// </summary>
        long ICssStyleSheet.Generation => 0;

        IEnumerable<CssStyleDefinition> ICssStyleSheet.Definitions => Enumerable.Empty<CssStyleDefinition>();

        IEnumerable<string> ICssStyleSheet.AllCssClasses => Enumerable.Empty<string>();

        IEnumerable<string> ICssStyleSheet.ReallyAllCssClasses => Enumerable.Empty<string>();

        AbstractObject ICssStyleSheet.Owner => null;

        IEnumerable<CssStyleDefinition> ICssStyleSheet.GetDefinitionsEndingInClassesOrTagName(HashSet<string> classes, string tagName)
        {
            return Enumerable.Empty<CssStyleDefinition>();
        }

        public override bool Equals(object obj)
        {
            // The as and is pattern acts only as a type test, so null or another type gives false.
            // Two instances with the same owner key are equal even if their resource names differ.
            return ((obj as EmbeddedResourceWebStyleSheet) is EmbeddedResourceWebStyleSheet resourceWebFile) && resourceWebFile.Key == Key;
        }

        public override int GetHashCode()
        {
            // Hashes the key alone, which matches Equals, so instances that are equal also share a
            // hash code.
            return Key.GetHashCode();
        }

        PropertyDescriptor ICssStyleSheet.CssPropertyDescriptor => null;
    }
}
