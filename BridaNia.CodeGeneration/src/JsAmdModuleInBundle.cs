using System.Linq;
using BridaNia.RuntimeCommon;

namespace BridaNia.CodeGeneration
{
    /// <summary>
    /// An AMD JS module in a Bundle.
    /// </summary>
    public class JsAmdModuleInBundle : JsAmdModule
    {
        protected string bundleFile;
        /// <summary>
        /// Keeps the raw alias, because the base class stores only the cleaned full alias.
        /// </summary>
        protected string alias;

        /// <summary>
        /// Returns the name of the bundle, which will be saved to a file.
        /// </summary>
        public override string Filename
        {
            get
            {
                // Every module in one bundle reports the same file, e.g. bundleFile "header" gives
                // "header.js".
                return bundleFile + ".js";
            }
        }


        /// <param name="alias">
        /// This parameter is very sensitive, because when mixing bundles (e.g. Header bundle and Footer bundle), the js namespaces have to be unique, else the scripts will be override between the same bundle, generating JS ERRORS.
        /// For this purpose, only the last '/'-separated segment of the alias is used as the module alias, without invalid characters.
        /// </param>
        public JsAmdModuleInBundle(string name, string alias, string file) : this(name, alias, file, false, false) { }
        public JsAmdModuleInBundle(string name, string alias, string bundleFile, bool hasSourceMap, bool isInline) : base(name, alias, hasSourceMap, isInline)
        {
            this.bundleFile = bundleFile;
            this.alias = alias;
        }

        public override string Alias
        {
            // Computed on each read from the raw alias, e.g. "a/b/c" gives "c", with invalid
            // characters then removed.
            get { return alias.Split('/').Last().WithoutInvalidChars(); }
        }

    }
}
