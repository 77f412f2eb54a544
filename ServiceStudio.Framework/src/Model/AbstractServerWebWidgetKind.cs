/*
 * Makes server web widget kinds report both the server and the web runtime, adds two overridable
 * defaults, and gives each concrete kind type a static Instance.
 */
using BridaNia.MetaModel.Enumerations;

namespace ServiceStudio.Model
{
    public abstract class AbstractServerWebWidgetKind : AbstractWebWidgetKind
    {
        /// <summary>
        /// Defaults to an empty sequence, so a kind that does not override it reports no keys.
        /// </summary>
        protected virtual global::System.Collections.Generic.IEnumerable<string> GetUnpublishedPropertyKeys() => global::System.Linq.Enumerable.Empty<string>();
        public virtual bool EnclosedInAjaxSpan => false;

        public override RuntimeKind RuntimeKind => RuntimeKind.Server | RuntimeKind.Web;
    }

    public abstract class AbstractServerWebWidgetKind<ConcreteKindType> : AbstractServerWebWidgetKind where ConcreteKindType : AbstractServerWebWidgetKind<ConcreteKindType>, new()
    {
        public static readonly ConcreteKindType Instance;

        static AbstractServerWebWidgetKind()
        {
            Instance = new ConcreteKindType();
        }
    }
}
