/*
 * Tutorial link widget kind with no rules of its own, so it takes placement and tool visibility
 * from the top-level widget kind. The generic subclass supplies one Instance per concrete kind.
 */
using ServiceStudio.Properties;
using BridaNia.ObjectKeys;
using BridaNia.Internal.Db;

namespace ServiceStudio.Model
{
    partial class TutorialWidgets
    {
        public abstract  class AbstractLinkKind : AbstractTopLevelWidgetKind
        {
            protected AbstractLinkKind()
            {
            }
        }

        public abstract class AbstractLinkKind<ConcreteKindType> : AbstractLinkKind
            where ConcreteKindType : AbstractLinkKind<ConcreteKindType>, new()
        {
            protected AbstractLinkKind()
            {
            }

            public static readonly ConcreteKindType Instance = new ConcreteKindType();
        }
    }
}
