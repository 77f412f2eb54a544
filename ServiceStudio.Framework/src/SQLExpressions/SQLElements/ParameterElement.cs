/*
 * Represents a query parameter reference inside a parsed SQL expression. It is rendered as '@'
 * plus the referenced name and can only be bound to an AdvancedQueryParameter. Reference storage,
 * serialization and undo come from ReferenceElement.
 */
namespace ServiceStudio.SQLExpressions.SQLElements
{
    using ServiceStudio.Expressions;
    using ServiceStudio.Model;
    using static ServiceStudio.Model.Nodes;
    using static ServiceStudio.Model.Variables;
    using ServiceStudio.Serialization;
    using ServiceStudio.Undo;
    using System;

    public sealed class ParameterElement : ReferenceElement
    {
        public override String TagName
        {
            // Looks up ParameterKind in SQLConverter, which gives the tag "Parameter".
            get { return SQLConverter.SQLExpressionKindToTag[this.Kind]; }
        }

        internal ParameterElement(AbstractSQLExpression owner)
            : base(owner)
        { }

        public ParameterElement(String ownerName, AbstractObject reference)
            : base(ownerName, reference)
        { }

        public ParameterElement(IUndoDeserializer reader, AbstractSQLExpression owner)
            : base(reader, owner)
        { }

        public override SQLExpressionElement CreateClone(Func<AbstractObject, AbstractObject> mapper)
        {
            // If mapper returns null, the clone keeps this element's name but holds an invalid
            // reference.
            return new ParameterElement(this.ReferenceName, mapper(this.GetObjectReference()));
        }

        public override String Text
        {
            get { return "@" + this.ReferenceName; }
        }

        public override ElementKinds Kind
        {
            get { return ElementKinds.ParameterKind; }
        }

        internal override Boolean CanRebind(AbstractObject reference)
        {
            // Rebinding needs both an element that is still unbound (the base rule) and a
            // parameter as the target.
            return base.CanRebind(reference) && reference is AdvancedQueryParameter;
        }
    }
}
