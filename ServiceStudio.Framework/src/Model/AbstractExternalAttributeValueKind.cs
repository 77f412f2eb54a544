/*
 * Attribute value kind layer for external values, with no overrides.
 */
namespace ServiceStudio.Model {
    public abstract class AbstractExternalAttributeValueKind : AbstractAttributeValueKind {

        protected AbstractExternalAttributeValueKind() : base() { }
    }
}
