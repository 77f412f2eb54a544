namespace ServiceStudio.Model {
    ///<summary>An attribute value that extends off of the <see cref = "AbstractAttributeValueKind" />
    /// </summary>
    public abstract class AbstractAttributeValueKind<ConcreteKindType> : AbstractAttributeValueKind
                  where ConcreteKindType : AbstractAttributeValueKind<ConcreteKindType>, new() {

        /// <summary>
        /// Singleton for each concrete attribute value kind, built through its parameterless
        /// constructor.
        /// </summary>
        public static readonly ConcreteKindType Instance =
            new ConcreteKindType();

        protected AbstractAttributeValueKind() : base() { }
    }
}
