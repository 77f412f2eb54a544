namespace ServiceStudio.Expressions
{
    using ServiceStudio.Model;
    
    /// <summary>
    /// Base class for concrete expressions.
    /// Concrete expressions should inherit implement
    /// from either <see cref="AbstractObjectExpressionKind"/> or <see cref="AbstractValueExpressionKind"/>.
    /// </summary>
    public abstract class AbstractExpressionKind : AbstractObjectKind
    {
        /// <summary>
        /// Expressions cannot nest inside other expressions or SQL expressions.
        /// </summary>
        public override bool IsAllowedInKind(AbstractObjectKind parentKind)
        {
            return !(parentKind is AbstractExpressionKind) &&
                   !(parentKind is SQLExpressions.AbstractSQLExpressionKind);
        }

        /// <summary>
        /// Children of this kind are keyed by their index in the collection.
        /// </summary>
        protected override bool UsesCollectionIndexAsKey => true;

        public override bool StoresTextResources => false;

        public override bool GenerateScriptingMetadata => false;
    }
}
