namespace ServiceStudio.Model {
    ///<summary>An external attribute value that extends off of the <see cref = "AbstractExternalAttributeValueKind" />
    /// </summary>
    public abstract class AbstractExternalAttributeValueKind<ConcreteKindType> : AbstractExternalAttributeValueKind
                  where ConcreteKindType : AbstractExternalAttributeValueKind<ConcreteKindType>, new() {

        /// <summary>
        /// Singleton for each concrete external attribute value kind, built through its
        /// parameterless constructor.
        /// </summary>
        public static readonly ConcreteKindType Instance =
            new ConcreteKindType();

        protected AbstractExternalAttributeValueKind() : base() { }
    }
}
