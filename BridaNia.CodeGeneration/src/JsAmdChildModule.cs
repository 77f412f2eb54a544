using System;

namespace BridaNia.CodeGeneration
{
    /// <summary>
    /// An AMD Child JS module. Child modules are mapped into a parent module name and share the same alias.
    /// This is useful when one generates internal names that shouldn't be visible outside a certain JS file.
    /// 
    /// E.g. Module esp.URLReferences has aggregates and static variables. The names for those variables
    /// should be named and described in the output module exactly as they are in the code.
    /// </summary>
    public sealed class JsAmdChildModule : JsAmdModule
    {
        /// <summary>
        /// Joins parent and child names, e.g. parent "app/main" and child "Foo" give
        /// "app/main$Foo".
        /// </summary>
        private const string SUB_MODULE_SEPARATOR = "$";

        /// <summary>
        /// The Parent JS Module.
        /// </summary>
        public JsAmdModule ParentModule { get; private set; }

        /// <summary>
        /// Child modules do not provide a module alias, since that is provided by their parent module.
        /// </summary>
        public override bool CanGenerateAliasDeclaration
        {
            get
            {
                // Always false, so no alias declaration is written for a child; the parent
                // declares the shared alias.
                return false;
            }
        }

        /// <summary>
        /// Child modules get stored in their parent file.
        /// </summary>
        public override string Filename
        {
            get
            {
                // Follows the parent chain, so nested children are all written into the outermost
                // parent's file.
                return ParentModule.Filename;
            }
        }

        /// <summary>
        /// Child JS AMD Module. Has the same alias as the parent.
        /// </summary>
        public JsAmdChildModule(string name, JsAmdModule parentModule) : base(parentModule.Name + SUB_MODULE_SEPARATOR + name, parentModule.Alias) { this.ParentModule = parentModule; }

        public override int GetHashCode()
        {
            // Mixes in the parent, so children with the same name under different parents usually
            // hash apart.
            return base.GetHashCode() ^ ParentModule.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            var module = obj as JsAmdChildModule;

            // base.Equals already checks type, name, alias and flags; comparing the parent adds
            // the nesting.
            return module != null && base.Equals(module) && ParentModule.Equals(module.ParentModule);
        }

    }
}
