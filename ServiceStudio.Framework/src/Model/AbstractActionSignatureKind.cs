/*
 * Base kind for action signature kinds; it marks every kind derived from it as shown in the eSpace
 * tree.
 */
namespace ServiceStudio.Model {
    public abstract class AbstractActionSignatureKind : AbstractObjectKind {

        protected AbstractActionSignatureKind() : base() { }

        public override bool IsShownInESpaceTree
        {
            get { return true; }
        }
    }
}
