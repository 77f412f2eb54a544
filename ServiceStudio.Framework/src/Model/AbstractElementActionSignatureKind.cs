/*
 * Action signature kind for actions that belong to an element: stateless, named relative to its
 * parent, flagged DisallowImportFromIfRoot, and without stored text resources.
 */
namespace ServiceStudio.Model {
    public abstract class AbstractElementActionSignatureKind : AbstractActionSignatureKind {

        protected AbstractElementActionSignatureKind() : base() { }

        protected override bool DisallowImportFromIfRoot { get { return true; } }
        public override bool IsStatelessObject { get { return true; } }
        public override bool NameDependsOnParent { get { return true; } }
        public override bool StoresTextResources => false;
    }
}
