/*
 * Base kind for attributes: shown in the eSpace tree, with default and doc name "Attribute", a
 * NameLimit of 50, and referers counted.
 */
namespace ServiceStudio.Model {
    public abstract class AbstractAttributeKind : AbstractObjectKind {

        public override bool IsShownInESpaceTree => true;
        public override int NameLimit => 50;
        public override string DefaultName { get { return "Attribute"; } }
        public override string DocName { get { return "Attribute"; } }
        public override bool CountReferers { get { return true; } }

        protected AbstractAttributeKind() : base() { }
    }
}
