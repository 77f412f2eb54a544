/*
 * Stands in for the top of the element chain. Create returns a body element owned by the given
 * owner, whose parent is an ownerless html element with no parent of its own. Neither element
 * carries classes: CssClasses returns a shared empty array.
 */
namespace ServiceStudio.Model.HtmlModel {
    using BridaNia.RuntimeCommon;
    using ServiceStudio.Model.Interfaces;

    internal sealed class RootHtmlElement : IHtmlElement {
        private readonly IWidgetOwner owner;
        private readonly string tag;
        private readonly IHtmlElement parent;

        public RootHtmlElement(IWidgetOwner owner, string tag, IHtmlElement parent) {
            this.owner = owner;
            this.tag = tag;
            this.parent = parent;
        }

        public static IHtmlElement Create(IWidgetOwner owner) {
            return new RootHtmlElement(owner, "body", new RootHtmlElement(null, "html", null));
        }

        public IWidgetOwner Owner {
            get {
                return owner;
            }
        }

        public string HtmlTag {
            get {
                return tag;
            }
        }

        public string[] CssClasses {
            get {
                return EmptyArray<string>.Instance;
            }
        }
    }
}
