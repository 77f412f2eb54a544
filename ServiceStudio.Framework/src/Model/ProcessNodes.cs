/*
 * Provides the abstract kinds for activities in a process flow, with generic twins that each hold
 * one shared Instance of their concrete kind.
 */
namespace ServiceStudio.Model
{
    public static partial class ProcessNodes
    {
        public abstract class AbstractProcessActivityKind : AbstractNodeKind
        {
            public override bool IsAllowedInKind(AbstractObjectKind parentKind)
            {
                // Activities are accepted only under the process flow kind's shared instance, and
                // only if the inherited check also passes.
                return BaseIsAllowedInKind(parentKind) &&
                       parentKind == Flows.Process.Kind.Instance;
            }

            public override bool MustBeMatchedByKey { get { return true; } }

            public override int AllowedOutLinks { get { return -1; } }

            public override bool DocSummary { get { return true; } }
        }

        public abstract class AbstractProcessActivityKind<ConcreteKindType> : AbstractProcessActivityKind where
            ConcreteKindType : AbstractProcessActivityKind<ConcreteKindType>, new()
        {
            public static readonly ConcreteKindType Instance =
                new ConcreteKindType();
        }

        public abstract class AbstractNamedProcessActivityKind : AbstractProcessActivityKind {
            protected AbstractNamedProcessActivityKind() { }

            /// <summary>
            /// Named activities differ from other process activities only by being marked as
            /// top-level scope entries; placement and link rules come from the parent class.
            /// </summary>
            public override bool IsTopLevelScopeEntry { get { return true; } }
        }

        public abstract class AbstractNamedProcessActivityKind<ConcreteKindType>  : AbstractNamedProcessActivityKind where
            ConcreteKindType : AbstractNamedProcessActivityKind<ConcreteKindType>, new () {
            public static readonly ConcreteKindType Instance =
                new ConcreteKindType();
        }
    }
}
