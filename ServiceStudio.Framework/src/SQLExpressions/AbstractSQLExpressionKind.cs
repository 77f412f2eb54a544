/*
 * Gives each concrete SQL expression kind one shared instance, created in the generic base's
 * static constructor. All such kinds may sit only under the query kind, use their collection index
 * as key, store no text resources and generate no scripting metadata.
 */
using ServiceStudio.Model;
using static ServiceStudio.Model.Nodes;
using static ServiceStudio.Model.Nodes.AdvancedQuery;

namespace ServiceStudio.SQLExpressions
{

    public abstract class AbstractSQLExpressionKind<ConcreteKindType> : AbstractSQLExpressionKind where ConcreteKindType : AbstractSQLExpressionKind<ConcreteKindType>, new()
    {
        public static readonly ConcreteKindType Instance;

        /// <summary>
        /// A static constructor runs once per closed generic type, so each ConcreteKindType gets
        /// its own single Instance.
        /// </summary>
        static AbstractSQLExpressionKind()
        {
            Instance = new ConcreteKindType();
        }
    }

    public abstract class AbstractSQLExpressionKind : AbstractObjectKind
    {
        protected AbstractSQLExpressionKind()
        {
        }

        protected override bool UsesCollectionIndexAsKey
        {
            get { return true; }
        }

        public override bool StoresTextResources
        {
            get { return false; }
        }

        public override bool GenerateScriptingMetadata => false;

        public override bool IsAllowedInKind(AbstractObjectKind parentKind)
        {
            // Compares against the query kind's singleton Instance, so every other parent kind is
            // rejected.
            return parentKind == AbstractQueryKind<Kind>.Instance;
        }
    }
}
