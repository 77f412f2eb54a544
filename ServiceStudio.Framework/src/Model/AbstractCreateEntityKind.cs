/*
 * Abstract create-entity action kind that adds nothing to the entity action kind. Each concrete
 * kind gets a single static Instance, built through its parameterless constructor.
 */
using ServiceStudio.Properties;
using BridaNia.ObjectKeys;

namespace ServiceStudio.Model
{
    partial class EntityActions
    {
        public abstract class AbstractCreateEntityKind : AbstractEntityActionKind
        {
            protected AbstractCreateEntityKind() { }
        }

        public abstract class AbstractCreateEntityKind<ConcreteKindType> : AbstractCreateEntityKind
            where ConcreteKindType : AbstractCreateEntityKind<ConcreteKindType>, new()
        {
            protected AbstractCreateEntityKind() { }

            /// <summary>
            /// There is one object per closed generic type.
            /// </summary>
            public static readonly ConcreteKindType Instance = new ConcreteKindType();
        }
    }
}
