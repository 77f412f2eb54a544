using BridaNia.RuntimeCommon;

namespace BridaNia.CodeGeneration
{
    /// <summary>
    /// An AMD JS module.
    /// </summary>
    public class JsAmdModule
    {
        /// <summary>
        /// The name of the module.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// The alias of the module. Sub-classes that override Alias should also override CanGenerateAliasDeclaration.
        /// </summary>
        public virtual string Alias { get; private set; }

        /// <summary>
        /// Indicate whether the module is using a separate file or a file bundle.
        /// </summary>
        public virtual bool CanGenerateAliasDeclaration
        {
            get
            {
                // True for any alias other than the empty string. Overriding Alias changes this
                // result, which is why the two must be overridden together.
                return Alias != string.Empty;
            }
        }

        /// <summary>
        /// Module filename. Sub-classes that need to override this (e.g. JsAmdChildModule) must also override CanGenerateAliasDeclaration.
        /// </summary>
        public virtual string Filename
        {
            get
            {
                // E.g. name "app/main" gives "app/main.js". Bundled and child modules override
                // this.
                return Name + ".js";
            }
        }

        /// <summary>
        /// Determines if the module has a SourceMapping file associated. This is only used when a bundle file is produced to prevent
        /// JavaScript errors in the browser console (only occurs if no actual file exists).
        /// </summary>
        public bool HasSourceMap { get; private set; }

        /// <summary>
        /// Defines if the output code should be inline. This is used with 'define(function() { })'
        /// </summary>
        public bool IsInline { get; private set; }

        /// <summary>
        /// The source map filename generated for this module. Empty string if no source map file should be generated.
        /// </summary>
        public string SourceMapFilename
        {
            get
            {
                // Uses the virtual Filename, so a bundled module's map is named after its bundle,
                // e.g. "header.js.map".
                return HasSourceMap ? Filename + ".map" : "";
            }
        }

        public JsAmdModule(string name, string alias) : this(name, alias, false, false)
        {
        }

        public JsAmdModule(string name, string alias, bool hasSourceMap, bool isInline)
        {
            this.Name = name;
            // Only the alias is cleaned; Name is kept exactly as given.
            this.Alias = alias.WithoutInvalidChars();

            this.HasSourceMap = hasSourceMap;
            this.IsInline = isInline;
        }

        public override string ToString()
        {
            return string.Format("({0},{1})", Name, Alias);
        }

        public Expression Get(params string[] compoundAttributeParts)
        {
            // The identifier parts are Alias followed by the given parts, e.g. Get("a", "b") uses
            // [Alias, "a", "b"].
            return JsFactory.Instance.Identifier(CollectionsExtensions.Concat(new string[] { Alias }, compoundAttributeParts));
        }

        public override int GetHashCode()
        {
            // Reads the virtual Alias, so overridden aliases take part. This must hash the same
            // fields that Equals compares.
            return Name.GetHashCode() ^ Alias.GetHashCode() ^ HasSourceMap.GetHashCode() ^ IsInline.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            var module = obj as JsAmdModule;

            // The exact type check means a base module never equals a derived one with the same
            // fields.
            return module != null && obj.GetType() == GetType() && Name.Equals(module.Name) && Alias.Equals(module.Alias) &&
                    HasSourceMap == module.HasSourceMap && IsInline == module.IsInline;
        }
    }
}
