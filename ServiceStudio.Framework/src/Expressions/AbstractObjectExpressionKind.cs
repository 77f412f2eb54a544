namespace ServiceStudio.Expressions
{
    using ServiceStudio.Model;
    using ServiceStudio.Model.Interfaces;

    /// <summary>
    /// Expressions that can support simple forms of expression indentity,
    /// such as a reference to beneficiary object (e. g. <c>AnonymousBlock.ID</c>),
    /// where the <c>ID</c> property is an expression, should inherit from this class.
    /// </summary>
    public abstract class AbstractObjectExpressionKind : AbstractExpressionKind, IIntermediateObjectKind
    {
        /// <summary>
        /// No property group is given, so these expressions are not grouped.
        /// </summary>
        string IIntermediateObjectKind.GetPropertyGroup(IIntermediateObject obj)
        {
            return null;
        }

        bool IIntermediateObjectKind.GroupIsPartOfName => false;

        public override bool IsAllowedIn(AbstractObject parent)
        {
            // Expressions are also refused under reference elements.
            return base.IsAllowedIn(parent) && !(parent is IReferenceElement);
        }

        public override bool GenerateScriptingMetadata => false;
    }
}
