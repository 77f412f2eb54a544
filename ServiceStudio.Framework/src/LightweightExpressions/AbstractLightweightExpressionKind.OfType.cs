/*
 * Gives each concrete expression kind one shared instance, built once by the static constructor
 * through the parameterless constructor that the generic constraint requires.
 */
using ServiceStudio.Serialization;

namespace ServiceStudio.LightweightExpressions
{
    public abstract class AbstractLightweightExpressionKind<ConcreteKindType>
        : AbstractLightweightExpressionKind
        where ConcreteKindType : AbstractLightweightExpressionKind<ConcreteKindType>, new()
    {
        public static readonly ConcreteKindType Instance;

        static AbstractLightweightExpressionKind()
        {
            Instance = new ConcreteKindType();
        }
    }
}
